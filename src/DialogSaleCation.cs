/*
 * Shows a sale confirmation with the selected count and price substituted into the caption text.
 * The matching stored callback runs before the dialog closes.
 */
using UnityEngine;

public class DialogSaleCation : DialogBase
{
	public UILabel		label_cation;

	private	System.Action	act_sale;
	private	System.Action	act_cancel;

	/// <summary>
	/// Must precede either click handler, which invoke the stored actions without null checks.
	/// </summary>
	public void Set(int _cnt, int _price, System.Action _sale, System.Action _cancel)
	{
		string cation = StringTable.DIALOG_SALE_CATION;
		cation = cation.Replace("<select>", _cnt.ToString());
		cation = cation.Replace("<price>", _price.ToString());
		label_cation.text = cation;
		act_sale = _sale;
		act_cancel = _cancel;
	}

	public void OnClickClose()
	{
		act_cancel();
		act_close();
	}

	public void OnClickSale()
	{
		act_sale();
		act_close();
	}
}
