/*
 * Fills a scroll view with one row per pending cheer name from SaveDataManager and resizes a
 * background sprite and collider to fit. It then shows the FP and ticket rewards and clears the
 * pending count.
 */
using UnityEngine;

public class DialogCheerResult : DialogBase
{
    public GameObject prefab_cheer_row;
    public UIScrollView scroll_view;

    public UISprite sp_dummy;
    public BoxCollider col_dummy;

    public UILabel label_fp;
    public UILabel label_ticket;

    readonly float LIST_START_X = -23f;
    readonly float LIST_START_Y = 191f;
    readonly float LIST_OFFSET = 130f;

    readonly float DUMMY_SIZE_WIDTH = 800;
    readonly float DUMMY_SIZE_HEIGHT = 490;

    public void Open()
    {
        //子オブジェクトを全削除
        foreach (Transform child in scroll_view.transform)
        {
            // Only the child named _dummy survives. Destroy takes effect at the end of the frame,
            // so the loop still visits every child.
            if (child.name == "_dummy")
                continue;

            Destroy(child.gameObject);
        }

        for (int i = 0; i < SaveDataManager.temp_cheer_cnt; i++)
        {
            GameObject obj = NGUITools.AddChild(scroll_view.gameObject, prefab_cheer_row);
            CheerResultRow row = obj.GetComponent<CheerResultRow>();
            row.label_name.text = SaveDataManager.temp_list_cheer_name[i];
            obj.transform.SetLocalPositionX(LIST_START_X);
            obj.transform.SetLocalPositionY(LIST_START_Y - i * LIST_OFFSET);
        }

        // The height is the larger of 490 and 130 × count: 5 rows give 650, while 3 rows keep 490.
        float dummy_size_height = (DUMMY_SIZE_HEIGHT <= Mathf.Abs(LIST_OFFSET) * SaveDataManager.temp_cheer_cnt) ? DUMMY_SIZE_HEIGHT + (Mathf.Abs(LIST_OFFSET) * SaveDataManager.temp_cheer_cnt - DUMMY_SIZE_HEIGHT) : DUMMY_SIZE_HEIGHT;
        sp_dummy.SetRect(0, 0, DUMMY_SIZE_WIDTH, dummy_size_height);
        sp_dummy.transform.SetLocalPositionX(0);
        // Shifting down by half the extra height keeps the top edge fixed; a height of 650 moves
        // the sprite to y = −80.
        sp_dummy.transform.SetLocalPositionY(-((dummy_size_height - DUMMY_SIZE_HEIGHT) / 2f));
        col_dummy.size = new Vector3(DUMMY_SIZE_WIDTH, dummy_size_height);

        int disp_fp = SaveDataManager.temp_cheer_cnt * 100;
        label_fp.text = StringTable.DIALOG_CHEER_FP.Replace("<fp>", disp_fp.ToString());
        label_ticket.text = StringTable.DIALOG_CHEER_TICKET.Replace("<ticket>", SaveDataManager.temp_cheer_cnt.ToString());

        // The count is cleared only after both labels are written, so it is read before the reset.
        SaveDataManager.temp_cheer_cnt = 0;
    }

    public void OnClickClose()
    {
        act_close();
    }
}
