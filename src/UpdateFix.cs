/*
 * Holds the save-data version as a mutable static set to 1.
 */
using UnityEngine;

public class UpdateFix
{
    //セーブデータバージョン
    public static int savedata_version = 1;
}
