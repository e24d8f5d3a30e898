/*
 * Handles player input each frame. The Escape key, which Unity also raises for the Android back
 * button, goes to TaskManager.DoBack, and a primary-button press goes to CheckItem while
 * MainGameManager allows input. CheckItem shows a touch ripple at the tap point in UI panel space.
 * It then raycasts into the 3D scene and acts on the hit object according to its name.
 */
using UnityEngine;

public class InputManager : CommonLib.Singleton<InputManager>
{
    private Effect_TuchMask ef_touch_mask;
    public override void DoInit()
    {
        // The touch mask effect is created once here and reused for every tap, so it must exist
        // before the first click reaches CheckItem.
        ef_touch_mask = EffectManager.Add_UI(EffectManager.Type.TouchMask, Vector3.zero).
            GetComponent<Effect_TuchMask>();
    }
    public override void DoUpdate()
    {
        if (IsBackKeyAccept)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The touch sound plays only when DoBack reports that something handled the back
                // press.
                if (TaskManager.Instance.DoBack())
                {
                    AudioManager.Instance.PlaySe(AudioManager.SE.Touch);
                }
            }
        }
        if (Input.GetMouseButtonDown(0) && MainGameManager.IsInputState) {
            CheckItem(Input.mousePosition);

        }
    }
    // Android Backキーを受けるかどうか
    private bool is_backkey_accept = true;

    /// <summary>
    /// Both the setter and the getter reach through instance, so this property can only be used
    /// once the singleton exists.
    /// </summary>
    public static bool IsBackKeyAccept
    {
        set { instance.is_backkey_accept = value; }
        get { return instance.is_backkey_accept; }
    }

    // 画面の外側のX座標
    private readonly float SCREEN_OUT_X = 410;


    // タップされたものによる判別を行う
    public void CheckItem(Vector3 _mouse_pos)
    {
        Vector3 mouse_world_pos = UICamera.currentCamera.ScreenToWorldPoint(_mouse_pos);

        Vector3 mouse_panel_pos = ScreenManager.PanelRoot.transform.InverseTransformPoint(mouse_world_pos);
        // The ripple is placed and played on every tap, whether or not the ray hits anything.
        ef_touch_mask.transform.localPosition = mouse_panel_pos;
        ef_touch_mask.Play();
        Ray ray = Camera.main.ScreenPointToRay(_mouse_pos);

        // Only colliders on the "_3D" layer within 30 units of the camera can be hit.
        int layerMask = 1 << LayerMask.NameToLayer("_3D");

        RaycastHit hit = new RaycastHit();


        if (Physics.Raycast(ray, out hit, 30, layerMask))
        {
            GameObject obj = hit.collider.gameObject;
            Debug.Log("obj:" + obj.name);
            switch (obj.name)
            {
                case "coinGetEffect_Few":
                case "coinGetEffect_Many":
                case "coinGetEffect_Medium":
                case "coinBag":
                    CoinAnimationScript coinAnim = obj.GetComponent<CoinAnimationScript>();
                    coinAnim.DoInit();
                    coinAnim.animationStart();
                    MainGameManager.Instance.SetFieldEvent(obj.name, mouse_panel_pos, obj.transform.position);
                    // Renaming the object takes it out of every case label, so a second tap on the
                    // same coin does nothing.
                    obj.name += "_Treated";
                    break;
                case "crystal":
                case "crystal_big":
                case "pot":

                    // 画面外のクリスタル対策
                    if (mouse_panel_pos.x > SCREEN_OUT_X)
                    {
                        // The x value passed on is clamped to ±410 panel units while y and z are
                        // kept. For example, x = 520 becomes 410.
                        mouse_panel_pos = new Vector3(SCREEN_OUT_X, mouse_panel_pos.y, mouse_panel_pos.z);
                    }
                    else if (mouse_panel_pos.x < -SCREEN_OUT_X)
                    {
                        mouse_panel_pos = new Vector3(-SCREEN_OUT_X, mouse_panel_pos.y, mouse_panel_pos.z);
                    }

                    AudioManager.Instance.PlaySe(AudioManager.SE.Crystal);
                    MainGameManager.Instance.SetFieldEvent(obj.name, mouse_panel_pos, obj.transform.position);
                    Destroy(obj);
                    break;
                case "treasureChest[Drop]":
                case "treasureChest[Treasure]":

                    Debug.Log("check: obj" + obj.activeSelf + "isdrop_wait:" + MainGameManager.IsDropWait + "ismove:" + MainGameManager.IsMoveWait);
                    // If this check fails, the name stays unchanged, so a later tap can still open
                    // the chest.
                    if (obj.activeSelf && MainGameManager.IsDropWait && !MainGameManager.IsMoveWait)
                    {
                        Debug.Log("treated");
                        TreasureChest tc = obj.GetComponent<TreasureChest>();
                        tc.OnClickOpen();
                        obj.name += "_Treated";
                    }

                    break;
                case "monsterSphere[Drop]":
                    obj.GetComponent<MonsterSphere>().OnClickOpen();
                    obj.name += "_Treated";
                    break;
            }
        }
    }
}
