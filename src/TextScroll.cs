/*
 * Scrolls a label leftward in a loop, after a two-second pause, when the label is at least as wide
 * as its scroll view. Init can instead cut the text to 13 characters plus an ellipsis; once set,
 * omit mode turns scrolling off for good.
 */
using UnityEngine;
using CommonLib;

public class TextScroll : MonoBehaviour {
    public UIScrollView scroll_view;
    public UILabel label;
    public Vector3 pos_label_start;

    Vector2 view_size;
    float label_width;

    float wait;

    readonly float WAIT_SCROLL = 2.0f;
    readonly int DISP_TEXT_LENGTH = 13;

    bool is_omit = false;

    public void Init(bool _is_omit = false)
    {
        if(_is_omit)
        {
            is_omit = _is_omit;

            bool is_cut = label.text.Length > DISP_TEXT_LENGTH;
            // A 20-character text keeps its first 13 characters and gains an ellipsis; shorter
            // text is left unchanged.
            label.text = label.text.Substring(0, label.text.Length < DISP_TEXT_LENGTH ? label.text.Length : DISP_TEXT_LENGTH);
            if(is_cut)
            {
                label.text += "…";
            }

        }
        label.transform.SetLocalPosition(pos_label_start);
        // The width is measured after truncation and is only updated here.
        label_width = label.width;

        wait = WAIT_SCROLL;
    }

    void Start () {
        view_size = scroll_view.GetComponent<UIPanel>().GetViewSize();
        pos_label_start = label.transform.localPosition;
        wait = WAIT_SCROLL;
    }
	
	void Update () {
        if (label_width >= view_size.x && !is_omit)
        {
            if (wait > 0)
            {
                wait -= Time.deltaTime;
                return;
            }

            label.transform.SetLocalPositionX(label.transform.localPosition.x - 30f*Time.deltaTime);
            if (label.transform.localPosition.x < pos_label_start.x - label_width)
            {
                // The wait is not reset here, so after the first pause the label scrolls without
                // stopping at 30 units per second.
                label.transform.SetLocalPosition(pos_label_start);
            }
        }
    }
}
