// Stand-in for the i-mobile SDK Unity plugin (IMobileSdkAdsUnityPlugin, IMobileNativeAdObject): spots register
// but never load, so nothing is shown and native ad data never arrives; views keep only their visible flag.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IMobileSdkAdsUnityPlugin
{
	public enum AdType
	{
		BANNER,
		RECTANGLE,
	}

	public enum AdAlignPosition
	{
		ALIGN_POS_CENTER,
	}

	public enum AdValignPosition
	{
		ALIGN_POS_TOP,
		ALIGN_POS_BOTTOM,
	}

	// show() が返したビュー番号ごとの表示フラグ
	public static readonly Dictionary<int, bool> views = new Dictionary<int, bool>();
	private static int nextViewId = 1;

	public static void register(string publisherId, string mediaId, string spotId) { }

	public static void registerInline(string publisherId, string mediaId, string spotId) { }

	public static void registerFullScreen(string publisherId, string mediaId, string spotId) { }

	public static void start(string spotId) { }

	public static void addObserver(string gameObjectName) { }

	// 全画面広告: 読み込まれないので出ない
	public static void show(string spotId) { }

	public static int show(string spotId, AdType adType, AdAlignPosition align, AdValignPosition valign, bool sizeAdjust)
	{
		int id = nextViewId++;
		views[id] = true;
		return id;
	}

	public static void setVisibility(int adViewId, bool visible)
	{
		views[adViewId] = visible;
	}

	// データは届かないので callback は呼ばれない
	public static void getNativeAdData(string spotId, Action<IMobileNativeAdObject[]> onCompleted) { }
}

public class IMobileNativeAdObject
{
	public string AdTitle { get; private set; }
	public string AdDescription { get; private set; }
	public Texture2D AdImage { get; private set; }

	public Action GetClickListener()
	{
		return () => { };
	}
}
