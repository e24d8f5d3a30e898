/*
 * Plays a scrolling story intro. StartStory spawns one label per Story entry after that entry's
 * wait, Update scrolls every spawned label upward and fades it near the top, and StartFade
 * coroutines show each background image for a set time. A mouse click, or LAST_WAIT_TIME after the
 * last line, runs Skip. Skip stops the coroutines saved in Start, fades everything out, and then
 * calls TitleAnimation.AnimationStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CommonLib;

public class TitleOpening : MonoBehaviour
{

	const float COLUMN_HEIGHT = 75F;//1行の文章の高さ
	
	[Serializable]
	public class TextureFade
	{
		[SerializeField]
		public float waitTime;
		[SerializeField]
		public float displayTime;
		[SerializeField]
		public GameObject fadeObj;
	};


	[SerializeField]
	public TextureFade[] texFadeList;

	public GameObject storyLabel ;

	public GameObject backFade ;
	const  float LAST_WAIT_TIME = 6f ;
	const float BACK_FADETIME = 1.0f ;

	const float TEX_FADE_SPEED = 1f ;
	const float TEXT_FADE_SPEED = 0.5f ;


	//スキップ中か？
	bool isSkip = false;

	public TitleAnimation  titleAnim ;
	
	public float textSpeed ;

	Coroutine storyCoroutine ;
	List<Coroutine> fadeCoroutineList = new List<Coroutine>() ;
	List<UILabel> textList = new List<UILabel>() ;

	public class Story
	{
		public UILabel textLabel ;
		public string contentText ;
		/// <summary>
		/// The pause before this line spawns, counted from the previous line's spawn rather than
		/// from scene start.
		/// </summary>
		public float waitTime = 0f ;
		public bool isFade = false ;

		public Story(float _waitTime = 0f, string _contentText = "")
		{
			waitTime = _waitTime;
			contentText = _contentText;
		}

		public void CheckFade()
		{
			//既にフェード中ならば、何もしない
			if(isFade == true )
			{
				return ;
			}

			//画面に文章本体が半分入ったら、フェードアウトする
			if (textLabel.gameObject.LocalPos().y - textLabel.height > 700.0f )
			{
				TweenAlpha.Begin( textLabel.gameObject, TEXT_FADE_SPEED, 0.0f) ;
				isFade = true ;
			} 
		}
	};

	/// <summary>
	/// Waits accumulate in order, so the first line appears at 1 second and the second at 1.7
	/// seconds.
	/// </summary>
	Story[] storys = new Story[]
	{
		//ストーリー１枚目
		new Story(   1f, "多種多様な種族の人々が" ),
		new Story( 0.7f, "各地で小さな村や集落を作って暮らしていた" ),
		new Story( 0.7f, "まだテイマーと呼ばれる存在がいないころ" ),

		//ストーリー２枚目
		new Story(   3f, "強大な力を持つモンスターと呼ばれる存在に" ),
		new Story( 0.7f, "人々の平穏は脅かされていた" ),

		//ストーリー３枚目
		new Story(   3f, "刻々とかげりゆく平穏を憂い" ),
		new Story( 0.7f, "人々は各地の力を集約し" ),
		new Story( 0.7f, "モンスターに対抗しうる国軍を配する" ),
		new Story( 0.7f, "１つの国を建国した" ),

		//建国風景
		new Story(4.5f, "後の六賢王と呼ばれる軍団長達が将る" ),
		new Story( 0.7f, "精強な国軍は人々の平穏を繋ぐため" ),
		new Story( 0.7f, "日々モンスターとの熾烈な戦いを" ),
		new Story( 0.7f, "繰り広げていた…" ),

		//ストーリー４枚目
		new Story(   4.5f, "多くの勇敢な者達が各軍団に所属し" ),
		new Story( 0.7f, "それぞれの信念のもと" ),
		new Story( 0.7f, "戦いに身を投じていた" ),

		//ストーリー５枚目
		new Story(   5f, "あなたもまた、その１人・・・。" ),
	};

	void Start()
	{
		storyCoroutine = StartCoroutine( StartStory() ) ;
		for( int i = 0 ; i < texFadeList.Length ; i ++ )
		{
			// Each image fade runs on its own, with its waitTime measured from Start. The story
			// waits, by contrast, add up.
			Coroutine coroutine = StartCoroutine( StartFade(i) );
			fadeCoroutineList.Add(coroutine);
		}
	}

	//テキストを管理下に置き、徐々に上にあげる
	void Update()
	{
		for( int i = 0 ; i < storys.Length ; i ++ )
		{
			if( storys[i].textLabel == null )
			{
				continue ;
			}
			// The move is scaled by Time.deltaTime, so textSpeed is in world units per second. It
			// runs before the isSkip check, so the lines keep rising while they fade out after a
			// skip.
			storys[i].textLabel.transform.position += Vector3.up * textSpeed * Time.deltaTime;

			storys[i].CheckFade();
		}

		//終了していたら何もしない
		if( isSkip == true )
		{
			return ;
		}

		if (Input.GetMouseButtonDown(0))
		{
			 SkipButtonDown();
		}
	}




	IEnumerator StartStory()
	{
		for( int i = 0 ; i < storys.Length ; i ++ )
		{
			yield return new WaitForSeconds( storys[i].waitTime ) ;
			//生成
			CreateText(i);
		}

		//最後の文章が出てから時間経過が来たら、スキップ処理
		yield return new WaitForSeconds( LAST_WAIT_TIME ) ;
		StartCoroutine( Skip() ) ;

	}

	//テキスト生成
	void CreateText( int _index )
	{

		// Every line starts at local y -900, well below the point where CheckFade triggers.
		Vector3 firstPos = new Vector3( 0f, -900f ) ;

		//ゲームオブジェクト作成し、位置設定
		GameObject textObj = NGUITools.AddChild(gameObject, storyLabel);
		UILabel tmpLabel = textObj.GetComponent<UILabel>();
		tmpLabel.transform.localPosition = firstPos;

		//説明文を高さ合わせて、Labelにセット		
		tmpLabel.text = storys[_index].contentText;
		// Each line of text adds 75 to the height. A text with one '\n' gets 2 × 75 = 150.
		tmpLabel.height = (int)( (CountChar(storys[_index].contentText, '\n') + 1) * COLUMN_HEIGHT );

		//管理下に置く
		storys[_index].textLabel = tmpLabel ;

		//アルファ初期化して、フェード開始
		storys[_index].textLabel.alpha = 0 ;
		// Alpha is zeroed first so the 0.5-second tween fades the label in from invisible.
		TweenAlpha.Begin( storys[_index].textLabel.gameObject, TEXT_FADE_SPEED, 1.0f) ;

	}

	IEnumerator StartFade(int _index)
	{
		//画像ロード中に見えるのを防ぐ
		texFadeList[_index].fadeObj.SetActive( false ) ;

		yield return new WaitForSeconds( texFadeList[_index].waitTime ) ;

		texFadeList[_index].fadeObj.SetActive( true ) ;

		//フェードインして、一定時間たったらフェードアウト
		TweenAlpha.Begin( texFadeList[_index].fadeObj, TEX_FADE_SPEED, 1.0f) ;

		yield return new WaitForSeconds( texFadeList[_index].displayTime ) ;

		TweenAlpha.Begin( texFadeList[_index].fadeObj, TEX_FADE_SPEED, 0.0f) ;
	}

	public void SkipButtonDown()
	{
		StartCoroutine( Skip() ) ;
	}

	public IEnumerator Skip()
	{
		// isSkip is set first, so Update stops reacting to clicks and input can't start Skip a
		// second time.
		isSkip = true ;

		StopCoroutine( storyCoroutine ) ;
		//フェード中止
		for( int i = 0 ; i < fadeCoroutineList.Count ; i ++ )
		{
			StopCoroutine( fadeCoroutineList[i] ) ;
		}

		//テキスト表示中止
		for( int i = 0 ; i < storys.Length ; i ++ )
		{
			//まだ表示していないなら、処理へ
			if( storys[i].textLabel == null )
			{
				continue ;
			}

			// The text uses the image fade speed of 1 second here, not TEXT_FADE_SPEED.
			TweenAlpha.Begin( storys[i].textLabel.gameObject, TEX_FADE_SPEED, 0.0f ) ;
		}

		//画面フェード中止
		for( int i = 0 ; i < texFadeList.Length ; i ++ )
		{
			TweenAlpha.Begin( texFadeList[i].fadeObj, TEX_FADE_SPEED, 0f ) ;
		}

		//暗転
		TweenAlpha.Begin( backFade.gameObject, BACK_FADETIME, 0f ) ;

		yield return new WaitForSeconds( BACK_FADETIME ) ;

		titleAnim.AnimationStart();

	}

	public static int CountChar( string s, char c )
	{
		// Counts by the drop in length after removing every c. For example, "a\nb\nc" is 5 long
		// and 3 after removal, which gives 2.
		return s.Length - s.Replace( c.ToString(), string.Empty ).Length ;
	}
}
