/*
 * Scrolls a label leftward like a ticker: it starts at x equal to the label's width, waits
 * START_INTERVAL, then moves left and jumps back once it has travelled one full width.
 */
using UnityEngine;

public class NativeAdTextScroll : MonoBehaviour
{
    /// <summary> 表示テキスト </summary>
    [Header("タイトルテキスト")]
    [SerializeField]
    UILabel mText;
    /// <summary> スクロール速度 </summary>
    [Header("スクロール速度")]
    [SerializeField]
    float SCROLL_SPEED;
    /// <summary> 初期遅延時間 </summary>
    [Header("初期遅延時間")]
    [SerializeField]
    float START_INTERVAL;

    // テキストの長さ
    private float mTextLength;

    /// <summary> 初期位置 </summary>
    private float mPosXDef;

    private float mStartInterval;

    private string mShowText;

    void Awake()
    {
        mPosXDef = mText.width;
    }

    void OnEnable()
    {
        mStartInterval = START_INTERVAL;
        mShowText = mText.text;
        mText.transform.localPosition = new Vector3(mPosXDef, 0, mText.transform.localPosition.z);
    }

    void Update()
    {
        // A new text restarts the wait and the position, and skips this frame's move.
        if (mShowText != mText.text)
        {
            mStartInterval = START_INTERVAL;
            mShowText = mText.text;
            mText.transform.localPosition = new Vector3(mPosXDef, 0, mText.transform.localPosition.z);
            return;
        }

        if (mStartInterval >= 0)
        {
            mStartInterval -= Time.deltaTime;
            return;
        }

        mText.transform.Translate(-SCROLL_SPEED * Time.deltaTime, 0, 0);

        Vector3 TextPosition = mText.transform.localPosition;

        // テキストが画面外に行ったら
        if (TextPosition.x - mPosXDef <= -mText.width)
        {
            // With a width of 200 the label starts at x 200 and returns there when x reaches 0;
            // the wait is not repeated after this jump.
            mText.transform.localPosition = new Vector3(mPosXDef, 0, mText.transform.localPosition.z);
        }
    }
}
