/*
 * Base for dialogs: it shows a close button that stays transparent for COMMON_DIALOG_SPPED seconds
 * and then fades in. Subclasses call act_close from their click handlers, so ActClose must be set
 * before any click.
 */
using UnityEngine;
using System;
using CommonLib;

public class DialogBase : BaseTask
{
    public GameObject obj_close;
    protected Action act_close;
    TweenAlpha tw_alpha;

    public void _CommonOpen()
    {
        if (obj_close != null)
        {
            obj_close.SetActive(true);
            tw_alpha = TweenAlpha.Begin(obj_close, 0, 0);
            tw_alpha.ignoreTimeScale = false;

            TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, () => {
                tw_alpha = TweenAlpha.Begin(obj_close, WindowDefine.DIALOG_CLOSE_BUTTON, 1);
            });
        }
    }

    public void _CommonClose()
    {
        if (obj_close != null)
        {
            obj_close.SetActive(false);
            // tw_alpha is only assigned in _CommonOpen, so this requires _CommonOpen to have run
            // first.
            tw_alpha.enabled = false;
        }
    }

    public Action ActClose { set { act_close = value; } }
}
