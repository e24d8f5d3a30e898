/*
 * Holds the title elements away from their layout at start, then tweens them back: the characters
 * one after another, the logo fading in, and the two buttons rising into place. Start records each
 * layout position before moving the object away, and charaToPos stays null until then, so
 * AnimationStart must not run before Start.
 */
using UnityEngine;

public class TitleAnimation : MonoBehaviour
{

	public GameObject[] charaList ;

	public GameObject[] moveList ;

	public UITexture logoTexture ;

	public GameObject buttonObject ;

	public GameObject debugObject ;

	Vector3[] charaToPos ;

	Vector3 buttonPos ;
	Vector3 debugPos ;

	void Start()
	{
		InitPos ();
	}

	void InitPos()
	{
		charaToPos = new Vector3[charaList.Length] ;

		for( int i = 0 ; i < charaList.Length ; i ++ )
		{
			charaToPos[i] = charaList[i].transform.localPosition ;
			// moveList is indexed in step with charaList, so it needs at least as many entries.
			charaList[i].transform.localPosition = moveList[i].transform.localPosition ;
		}

		logoTexture.alpha = 0.0f ;

		buttonPos = buttonObject.transform.localPosition ;

		debugPos = debugObject.transform.localPosition ;

		buttonObject.transform.localPosition =  new Vector3( 0, -1200 ) ;

		debugObject.transform.localPosition =  new Vector3( 0, 200f ) ;
	}

	public void AnimationStart()
	{
		//タイトルキャラを移動させる
		for( int i = 0 ; i < charaList.Length ; i ++ )
		{
			// The delays are staggered by 0.2 seconds. With three characters they start moving at
			// 1.0, 1.2 and 1.4 seconds, and each move takes 0.2 seconds.
			iTween.MoveTo( charaList[i], iTween.Hash(
				"x",charaToPos[i].x, 
				"y",charaToPos[i].y,
				"delay", 1f + ( i * 0.2f ),
				"time", 0.2F,
				"islocal",true,
				"EaseType",iTween.EaseType.easeOutQuad));
		}

		TweenAlpha.Begin( logoTexture.gameObject, 0f, 0f );
		TweenAlpha ta = TweenAlpha.Begin( logoTexture.gameObject, 0.5f, 1f );
		ta.from = 0.0f ;
		ta.to = 1.0f ;
		ta.delay = 3f ;

		iTween.MoveTo( buttonObject, iTween.Hash(
			"y",buttonPos.y,
			"delay", 3,
			"time", 0.5F,
			"islocal",true,
			"EaseType",iTween.EaseType.easeOutBack) );
		iTween.MoveTo( debugObject, iTween.Hash(
			"y",debugPos.y,
			"delay", 3,
			"time", 0.5F,
			"islocal",true,
			"EaseType",iTween.EaseType.easeOutBack) );
	}
}
