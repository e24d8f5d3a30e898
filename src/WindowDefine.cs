/*
 * Shared, mutable values for dialog timing and fade alpha; DialogBase uses the speed and
 * close-button values.
 */
using UnityEngine;
using CommonLib;

public class WindowDefine {

    ///<COMMON>
    public static float COMMON_OPEN_FADE_SPEED = 0.2F; 
    public static float COMMON_OPEN_FADE_ALPHA = 0.75F;
    public static float EQUIP_OPEN_FADE_ALPHA = 1.0f;
    /// <summary>
    /// Never assigned, so it stays zero.
    /// </summary>
    public static float COMMON_CLOSE_FADE_ALPHA;
    public static float COMMON_DIALOG_SPPED = 0.25f;
    public static float DIALOG_CLOSE_BUTTON = 0.1f;
}
