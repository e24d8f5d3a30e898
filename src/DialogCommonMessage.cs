/*
 * A reusable message dialog: Set fills in the text, stores the optional callbacks and shows the
 * button layout for the chosen Type.
 */
using UnityEngine;
using System;

public class DialogCommonMessage : DialogBase
{
    public UILabel label_message;
    public GameObject[] array_root;
    Action act_positive;
    Action act_negative;

    public enum Type
    {
        Simple_Close,       //テキストと閉じるボタンのみのシンプルタイプ
        Shortage_Currency,  //不足メッセージとショップへ誘導するタイプ
        Confirm,            //確認メッセージ。肯定と否定の２ボタン
        Slot_Select,
        Stamina_Select,
    }

    public Action ActPositive { get { return act_positive; } }
    public Action ActNegative { get { return act_negative; } }

    public void Set(Type _type, string _message, Action _act_positive = null, Action _act_negative = null)
    {
        label_message.text = _message;
        act_positive = _act_positive;
        act_negative = _act_negative;

        for (int i = 0; i < array_root.Length; ++i)
        {
            // Shows only the root whose index equals the enum value, so array_root must follow the
            // Type order; a Type past the end of the array shows no root.
            array_root[i].SetActive(i == (int)_type);
        }
    }

    public void OnClickClose()
    {
        act_close();        
    }

    public void OnClickPositive()
    {
        act_close();
        // The dialog is closed first, and the callback runs later from CloseWait; a null callback
        // is skipped.
        CommonLib.Singleton<DialogManager>.Instance.CloseWait( () => { if(act_positive != null) act_positive(); });
    }

    public void OnClickNegative()
    {
        act_close();
        CommonLib.Singleton<DialogManager>.Instance.CloseWait( () => { if(act_negative != null)act_negative(); });
    }
}
