/*
 * Runs a memory card game with twelve cards in six pairs, plus a character sprite that jumps on
 * each match. Start builds and shuffles the cards and gives each one a delayed deal to one of
 * three anchor layouts. The cards report back through SetStopCard, and once all twelve have
 * arrived a two-step start-label tween sets the state to Turn_Wait and enables input. Card touches
 * go through TouchCheck and CheckCard, which start the match or miss coroutine. Both coroutines
 * update shared counters and call CheckResult, which ends the game when no misses remain or every
 * card is matched, then opens the result dialog through ResultDirection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MiniGameMain : MonoBehaviour 
{
	private const int REST_NUM = 3 ;					// 失敗できる回数

	/// <summary>
	/// Twelve cards make six pairs; Start assigns pairs by stepping two at a time, so this value
	/// must stay even.
	/// </summary>
	private const int CARD_NUM = 12;

	public Concentration card_pref ;
	public Window_Minigame minigame_main_window ;
	public Window_Minigame help_dialog ;
    public GameObject card_stack ;
    public GameObject clearDialog ;
    public GameObject label_start_text ;
    public UILabel label_rest_num ;
    public UISprite munirinSprite ;

    /// <summary>
    /// Three alternative board layouts with one anchor per card index; Start picks one set at
    /// random for the whole board and sends the card in slot n to anchor n.
    /// </summary>
    public GameObject[] card_position_anchor = new GameObject[CARD_NUM];
    public GameObject[] card_position_anchor_2 = new GameObject[CARD_NUM];
    public GameObject[] card_position_anchor_3 = new GameObject[CARD_NUM];
    /// <summary>
    /// Cards in board order: after the shuffle the card in slot n has card_id n, and CheckCard, the
    /// turn coroutines and the result checks all index this array.
    /// </summary>
    private Concentration[] main_card = new Concentration[CARD_NUM] ;

    public enum State 
	{
		/// <summary>
		/// First member, so nowState holds this value until the start-label tweens finish;
		/// OpenHelpDialog ignores clicks in this state.
		/// </summary>
		StartWait ,
		Turn_Wait ,												// 入力待ち
		Turn ,													// 入力後のめくり処理
		Judge ,													// ペアチェック
		GameOver ,												// ゲーム終了
	} ;

    public State  	nowState ;
    /// <summary>
    /// True while a MunirinMoveStart loop runs, so a second start returns at once instead of moving
    /// the sprite twice.
    /// </summary>
    private bool 	isMuniJump ;
    private int 	move_end_num ;							// カードの移動終了数
    /// <summary>
    /// Card touches in the current turn; the second touch locks all buttons, and both turn
    /// coroutines reset it to 0 when play continues.
    /// </summary>
    private int 	selectCardCnt ;
    /// <summary>
    /// -1 means no card is chosen yet; CheckCard stores the first pick here and treats the next
    /// call as the second pick.
    /// </summary>
    private int 	selectId_1 = -1 ;
    private int 	selectId_2 = -1 ;

    private int 	rest_num ;
    /// <summary>
    /// Increased only on a match, so a full clear ends at CARD_NUM / 2 = 6; this is the count
    /// passed to the result dialog.
    /// </summary>
    private int 	turn_num ;                              // 何ターンクリアしたか記憶する
    private int		muniJumpNum;							// ムーニンのジャンプ待ち回数

    const float START_WAIT = 1f ;

	// Use this for initialization
	void Start () 
	{
        // Monday to Friday each select their own sprite; Saturday and Sunday fall through to the
        // default one.
        var day_data = minigame_main_window.GetDayData();
        var day_of_week = day_data.time.nowDateTime.DayOfWeek;
        if( day_of_week == System.DayOfWeek.Monday )
        {
            munirinSprite.spriteName = "munimuni_0" ;
        }
        else if (day_of_week == System.DayOfWeek.Tuesday)
        {
            munirinSprite.spriteName = "munimuni_1";
        }
        else if (day_of_week == System.DayOfWeek.Wednesday)
        {
            munirinSprite.spriteName = "munimuni_2";
        }
        else if (day_of_week == System.DayOfWeek.Thursday)
        {
            munirinSprite.spriteName = "munimuni_3";
        }
        else if (day_of_week == System.DayOfWeek.Friday)
        {
            munirinSprite.spriteName = "munimuni_4";
        }
        else munirinSprite.spriteName = "munirin";

        //================================
        // 失敗数のセット
        rest_num = REST_NUM ;
        RestNumTextSet() ;

        //================================
        // ランダムカードIDの生成
        int[] rand_id = new int[CARD_NUM] ;
        int[] c_rand_id = new int[(CARD_NUM/2)] ;

        // Each card is created at the stack, then parented here with localScale reset to one, so
        // its size is independent of the parent's scale; every rand_id slot is marked -1 as free.
        for(int i = 0 ; i < CARD_NUM; ++i )					// カードの並び替え
        {
            Vector3 pos = card_stack.transform.position ;

            main_card[i] = Instantiate( card_pref , pos , Quaternion.identity) ;
            main_card[i].SetConcentrationMain( this ) ;

            main_card[i].transform.SetParent( base.gameObject.transform ) ;
            main_card[i].transform.localScale = Vector3.one ;

            rand_id[i] = -1 ;
        }


        //================================
        // 仮ランダムカードIDの生成
        for( int i = 0 ; i < c_rand_id.Length ; ++i )
        {
            c_rand_id[i] = -1 ;
        }

        //================================
        // 仮ランダムカードIDの格納
        for ( int i = 0 ; i < c_rand_id.Length ; ++i )
        {
            int slot = Random.Range( 0 , c_rand_id.Length );

            while( c_rand_id[slot] != -1 )
            {
                ++slot ;
                if ( slot >= c_rand_id.Length )
                {
                    slot = 0 ;
                }
            }
            c_rand_id[slot] = i ;
        }


        //================================
        // ランダムカードIDの格納
        for ( int i = 0 ; i < CARD_NUM ; ++i )
        {
            // Random.Range with int bounds excludes the upper bound, so slot is 0..11. A taken
            // slot makes the loop step forward and wrap to 0 until a free one appears, so each
            // number lands in exactly one slot and rand_id becomes a permutation. Example: with
            // slots 4 and 5 taken, a draw of 4 places i in slot 6.
            int slot = Random.Range( 0 , CARD_NUM );

            while( rand_id[slot] != -1 )
            {
                ++slot ;
                if ( slot >= CARD_NUM )
                {
                    slot = 0 ;
                }
            }
            rand_id[slot] = i ;

        }

        //================================
        // カードの図柄、裏ならびを格納する
        for( int i = 0 ; i < CARD_NUM ; i += 2)
        {
            // Cards 2k and 2k+1 share pairId 2k and card_no k; for example, cards 4 and 5 get
            // pairId 4 and card_no 2. The pairing is fixed here, before the shuffle moves them
            // apart.
            main_card[i].pairId  = i ;								// 形状ペアの検出用 =========
            main_card[i+1].pairId = i ;								// ==========================

            main_card[i].card_no = i / 2;							// 表種類の検索用==============
            main_card[i + 1].card_no = i / 2 ;						// =============================

            main_card[i].ChangeCard_Tails( ) ;						// 裏時の見た目追加
            main_card[i + 1].ChangeCard_Tails() ;
        }


        //================================

        Concentration[] tmp = new Concentration[CARD_NUM] ;
        // The copy is needed because the next loop overwrites main_card in place; reading the
        // permutation from main_card itself would pick up cards already moved.
        for( int i = 0 ; i < CARD_NUM ; ++i )
        {
            tmp[i] = main_card[i] ;
        }

		int order_cnt = 0 ;
        int anchor_set = Random.Range(0,3);
		for( int i = 0 ; i < CARD_NUM ; ++i )
		{
			 order_cnt ++ ;

            // After the move, card_id is set to the new slot, so a card's id always equals its
            // index in main_card.
            main_card[i] = tmp[ rand_id[i] ] ;
            main_card[i].card_id = i ;

			// Here order_cnt equals i + 1, so the drawing order is 2i + 1: card 0 gets 1, card 1
			// gets 3, and card 11 gets 23.
			main_card[i].SetDrawingOrder( i + order_cnt );

            // The lambda captures the copy no, not i, which a C# for loop shares across
            // iterations; capturing i would leave every delayed call with 12. The delay rises 0.2
            // per card from 1, so card 0 goes at 1.0 and card 11 at 3.2.
            int no = i;
            StartCoroutine(CommonLib.Method.WaitAfterExec(0.2f * no + 1f, () =>
            {
                CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Miss);
                if (anchor_set == 0){
                    main_card[no].StartDistribute(card_position_anchor[no].transform.position);
                }else if( anchor_set == 1){
                    main_card[no].StartDistribute(card_position_anchor_2[no].transform.position);
                }else{
                    main_card[no].StartDistribute(card_position_anchor_3[no].transform.position);
                }
            }));
		}
    }

    //================================================
    // カード移動終了判定
    public void	SetStopCard()
    {
        // Each call counts one finished card; only the call that brings the count to exactly
        // CARD_NUM starts the start-label bounce, whose completion calls StartTextEnd.
        move_end_num ++ ;

        if( move_end_num == CARD_NUM )
        {
            iTween.ScaleTo( label_start_text.gameObject , iTween.Hash( "x" , 1.44f , "y" , 1.44f , "easetype" , iTween.EaseType.easeOutBounce , "time" , 0.6f , "oncomplete" , "StartTextEnd" , "oncompletetarget" , this.gameObject ) );
        }
    }

    //================================================
    // スタートの文字Scale処理
    private void StartTextEnd()
    {
        // iTween calls oncomplete methods by name, so these strings must match StartTextEnd and
        // StartTextTweenEnd; the label waits 0.6 and then shrinks to zero.
        iTween.ScaleTo( label_start_text.gameObject , iTween.Hash( "delay" , 0.6f , "x" , 0f , "y" , 0f , "easetype" , iTween.EaseType.easeOutCirc , "time" , 0.5f , "oncomplete" , "StartTextTweenEnd" , "oncompletetarget" , this.gameObject ) );
    }

    //================================================
    // 終わったらステート切り替え
    private void StartTextTweenEnd()
    {
        nowState = State.Turn_Wait ;

        for( int i = 0 ; i < main_card.Length; ++i ) main_card[i].SetButtonEnabled( true ) ;
    }

    //================================================
    // 1回のめくり数をカウントしてボタン無効にする処理
    public void TouchCheck()
    {
        // On the second touch of a turn every card is disabled, so no third card can be flipped
        // while the pair is judged.
        selectCardCnt ++ ;
        if( selectCardCnt > 1 )
        {
            for( int i = 0 ; i < main_card.Length; ++i ) main_card[i].SetButtonEnabled( false ); 
        }
    }

    //================================================
    // 選択された2種類のカード同士の判定
    // idで持っている噛ませてペア処理を行う
    public void CheckCard( int _selectId )
    {
        CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Dash);
        // When the first slot is -1 this is the first pick. Otherwise the state becomes Judge and
        // the two cards are compared only by pairId.
        if( selectId_1 == -1 )
        {
            selectId_1 = _selectId ;
        }
        else
        {
            nowState = State.Judge ;
            selectId_2 = _selectId ;

            if( main_card[selectId_1].pairId == main_card[_selectId].pairId )				// ペアが一致している場合
            {
                StartCoroutine( CorrectDirection() ) ;
            }
            else																			// 違う場合
            {
                StartCoroutine( MisstakeDirection() ) ;
            }
        }
    }

    //================================================
    // ペア処理のコルーチン
    IEnumerator CorrectDirection(  )
    {
        // isCheck marks the matched cards for CheckResult's count and keeps them face up on a
        // loss. The jump counter is raised before MunirinMoveStart, so a loop that is already
        // running also plays this jump.
        turn_num ++ ;
        main_card[selectId_1].isCheck = true ;
        main_card[selectId_2].isCheck = true ;
        muniJumpNum++;
        StartCoroutine(MunirinMoveStart());
        yield return new WaitForSeconds( 0.2f ) ;

        CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Correct);
        StartCoroutine( main_card[selectId_1].PairCorrectDirection() );
        StartCoroutine( main_card[selectId_2].PairCorrectDirection() );

        // When this match finishes the board, CheckResult has already started the result, so the
        // coroutine leaves the buttons disabled and the selection unreset.
        if( CheckResult() )																	// 結果が判定されたら抜ける
        {
            yield break ;
        }

        // The buttons return at once, but the state stays Judge for another 0.5, which keeps the
        // help dialog closed until Turn_Wait.
        for( int i = 0 ; i < main_card.Length; ++i ) main_card[i].SetButtonEnabled( true ); 

        selectId_1 = -1 ;																	// 値リセット
        selectId_2 = -1 ;
        selectCardCnt = 0 ;
        yield return new WaitForSeconds( 0.5f ) ;

        nowState = State.Turn_Wait ;
    }

    //================================================
    // ペア処理のコルーチン
    IEnumerator MisstakeDirection(  )
    {
        yield return new WaitForSeconds( 0.2f ) ;

        CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.NotCorrect);
        iTween.ShakeRotation( main_card[selectId_1].gameObject , new Vector3( 0 , 0 , 10 ) , 0.8f ) ;
        iTween.ShakeRotation( main_card[selectId_2].gameObject , new Vector3( 0 , 0 , 10 ) , 0.8f ) ;

        yield return new WaitForSeconds( 0.2f ) ;

        StartCoroutine( main_card[selectId_1].TurnCard(false) ) ;
        StartCoroutine( main_card[selectId_2].TurnCard(false) ) ;
        yield return new WaitForSeconds( 0.5f ) ;

        rest_num -- ;																		// 失敗回数を減らす
        RestNumTextSet() ;

        // With one miss left, the decrement above brings rest_num to 0 and CheckResult starts the
        // loss, so the buttons stay disabled.
        if ( CheckResult() )																// 失敗を引いた直後に負け判定が出るので抜ける
        {
            yield break ;
        } 

        for( int i = 0 ; i < main_card.Length; ++i ) main_card[i].SetButtonEnabled( true ); 
        nowState = State.Turn_Wait ;

        selectId_1 = -1 ;
        selectId_2 = -1 ;
        selectCardCnt = 0 ;
    }

    private void RestNumTextSet()
    {
        // Setting the scale to zero first makes the number pop in over 0.5 each time it changes.
        label_rest_num.transform.localScale = Vector3.zero ;
        label_rest_num.text = rest_num.ToString() ;

        iTween.ScaleTo( label_rest_num.gameObject , Vector3.one , 0.5f ) ;
    }

    //================================================
    // ゲーム終了判定
    private bool CheckResult()
    {
        // The loss check runs first, so a miss that empties rest_num ends the game even while
        // cards remain; returning true tells the turn coroutines to stop before re-enabling input.
        if (rest_num <= 0)																	// ライフ残量が0以下のとき
        {
            for( int i = 0 ; i < main_card.Length; ++i )
            {
                main_card[i].SetButtonEnabled( false ); 
            }
            StartCoroutine( ResultDirection( false ) ) ;
            return true ;
        }

        // 判定処理
        int trueCnt = 0;																	// カードが揃ってない時は抜ける
        for (int i = 0; i < main_card.Length; ++i)
        {
            if (main_card[i].isCheck == true)
            {
                trueCnt++;
            }
        }

        if (trueCnt >= main_card.Length )													// カードが全て揃った時はクリア判定
        {
            StartCoroutine( ResultDirection( true ) ) ;
            return true ;
        }

        return false ;
    }
    IEnumerator ResultDirection(bool _isClear)
    {
        // Adds five jumps to the counter that MunirinMoveStart drains, then pauses 1 s before the
        // outcome-specific card animation.
        muniJumpNum += 5;
        yield return new WaitForSeconds(1.0f);

        if( !_isClear )
        {
            for( int i = 0 ; i < main_card.Length; ++i )
            {
                if( !main_card[i].isCheck )
                {
                    StartCoroutine( main_card[i].TurnCard( false ) ) ;										// 失敗時
                }
            }
            // 失敗時
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            // クリア時
            for ( int i = 0 ; i < main_card.Length; ++i)
            {
                // On a clear the cards start rotating 0.1 apart, so the last one starts about 1.1
                // after the first, and 3.5 more pass before the dialog.
                yield return new WaitForSeconds(0.1f);
                StartCoroutine( main_card[i].RotateCard(8) ) ;
            }

            yield return new WaitForSeconds(3.5f);
        }

        // The same dialog prefab is opened for both outcomes; it is parented here at scale one and
        // given the matched-pair count and the main window.
        var dialog = Instantiate(clearDialog, Vector3.zero, Quaternion.identity);
        dialog.transform.SetParent(this.gameObject.transform);
        dialog.transform.localScale = Vector3.one;
        var dialog_window = dialog.GetComponent<Window_Minigame>();
        dialog_window.gameObject.GetComponent<ClearDialog>().SetTurnNum( turn_num ) ;
        dialog_window.gameObject.GetComponent<ClearDialog>().window = minigame_main_window ;
        dialog_window.Open();
    }

    // ヘルプダイアログ
    public void OpenHelpDialog()
    {
        if( nowState != State.Turn_Wait ) return ;                  // 入力待ち以外では反応しない

        // Created at z -2, then its localPosition is zeroed once it is parented under this object.
        var help = Instantiate( help_dialog , new Vector3( 0f , 0f , -2f ) ,  Quaternion.identity ) ;
        help.Open() ;
        help.transform.SetParent( this.gameObject.transform ) ;
        help.transform.localScale = Vector3.one ;
        help.transform.localPosition = Vector3.zero ;
    }
	public IEnumerator MunirinMoveStart()
	{
        // Only one jump loop runs at a time. The loop rereads muniJumpNum on each pass, so jumps
        // added meanwhile still play. Each jump rises to local y -700 in 0.3, falls to -796 in
        // 0.3, then squashes to 0.8 height and back over 0.2 each, about 1.0 per jump.
        if( isMuniJump) yield break;
        isMuniJump = true;
		while( muniJumpNum > 0 )
        {
            --muniJumpNum;
			iTween.MoveTo(munirinSprite.gameObject, iTween.Hash(
				"y"          , -700f,
				"time"       , 0.3f,
				"islocal"    , true,
				"easetype"   , iTween.EaseType.easeOutCubic));
			yield return new WaitForSeconds(0.3f);
			iTween.MoveTo(munirinSprite.gameObject, iTween.Hash(
				"y"          , -796f,
				"time"       , 0.3f,
				"islocal"    , true,
				"easetype"   , iTween.EaseType.easeInCubic));
			yield return new WaitForSeconds(0.3f);
			iTween.ScaleTo(munirinSprite.gameObject, new Vector3(1, 0.8f, 1), 0.2f);
			yield return new WaitForSeconds(0.2f);
			iTween.ScaleTo(munirinSprite.gameObject, new Vector3(1, 1, 1), 0.2f);
			yield return new WaitForSeconds(0.2f);
		}
        isMuniJump = false;
    }

}
