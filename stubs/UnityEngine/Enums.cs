// Stand-in for the Unity engine's enums, LayerMask and inspector attributes (UnityEngine): the values the game's code names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Unity と同じ値（一部のみ）
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight,
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown,
	}

	public enum Space { World, Self }

	// レイヤー。名前の表は固定（"_3D" はゲームの 3D 用レイヤー）
	public struct LayerMask
	{
		/// <summary>
		/// Layer names resolve only through this fixed table, so NameToLayer gives -1 and GetMask
		/// skips any other name; Unity reads layer names from the project's Tags and Layers
		/// settings instead.
		/// </summary>
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "_3D", 8 },
		};

		public int value;

		public static int NameToLayer(string name) => name != null && s_Layers.TryGetValue(name, out int l) ? l : -1;
		public static string LayerToName(int layer)
		{
			foreach (var kv in s_Layers)
			{
				if (kv.Value == layer)
					return kv.Key;
			}
			return "";
		}
		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (string n in names)
			{
				int l = NameToLayer(n);
				if (l >= 0)
					mask |= 1 << l;
			}
			return mask;
		}

		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	// インスペクタ用の属性（動作には関わらない）
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}
}
