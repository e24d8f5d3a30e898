/*
 * Uses the same list layout as the cheer result dialog, but the row names come from the caller's
 * list, and no save data is read or reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogCollectivelyReceive : DialogBase
{
    public GameObject prefab_cheer_row;
    public UIScrollView scroll_view;

    public UISprite sp_dummy;
    public BoxCollider col_dummy;


    readonly float LIST_START_X = -23f;
    readonly float LIST_START_Y = 191f;
    readonly float LIST_OFFSET = 130f;

    readonly float DUMMY_SIZE_WIDTH = 800;
    readonly float DUMMY_SIZE_HEIGHT = 490;

    public void Open(List<string> _list_str)
    {
        //子オブジェクトを全削除
        foreach (Transform child in scroll_view.transform)
        {
            // Rows are rebuilt from scratch on each call; only the _dummy background child is
            // kept.
            if (child.name == "_dummy")
                continue;

            Destroy(child.gameObject);
        }

        for (int i = 0; i < _list_str.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(scroll_view.gameObject, prefab_cheer_row);
            CheerResultRow row = obj.GetComponent<CheerResultRow>();
            row.label_name.text = _list_str[i];
            obj.transform.SetLocalPositionX(LIST_START_X);
            // Each row sits 130 units below the last, starting at y 191: row 0 is at 191 and row 2
            // at −69.
            obj.transform.SetLocalPositionY(LIST_START_Y - i * LIST_OFFSET);
        }

        // Four entries give 520, which is taller than 490, so the sprite grows to 520 and moves
        // down by 15.
        float dummy_size_height = (DUMMY_SIZE_HEIGHT <= Mathf.Abs(LIST_OFFSET) * _list_str.Count) ? DUMMY_SIZE_HEIGHT + (Mathf.Abs(LIST_OFFSET) * _list_str.Count - DUMMY_SIZE_HEIGHT) : DUMMY_SIZE_HEIGHT;
        sp_dummy.SetRect(0, 0, DUMMY_SIZE_WIDTH, dummy_size_height);
        sp_dummy.transform.SetLocalPositionX(0);
        sp_dummy.transform.SetLocalPositionY(-((dummy_size_height - DUMMY_SIZE_HEIGHT) / 2f));
        // The collider is kept the same size as the sprite.
        col_dummy.size = new Vector3(DUMMY_SIZE_WIDTH, dummy_size_height);

    }

    public void OnClickClose()
    {
        act_close();
    }
}
