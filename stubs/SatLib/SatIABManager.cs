// Stand-in for SatLib.SatIABManager (the in-app billing library): every purchase answers unpaid (the failure
// callback). Only a test's own call can set TestAnswerPaid to make it answer paid.
using System;
using System.Collections.Generic;

namespace SatLib
{
	public class SatIABManager
	{
		public class Product
		{
			public string id;

			public Product(string id)
			{
				this.id = id;
			}
		}

		// テスト専用: テスト自身が true にしたときだけ購入が成功する。ゲーム・ホスト・設定からは触らない
		public static bool TestAnswerPaid;

		private static SatIABManager instance;

		public static SatIABManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SatIABManager();
				}
				return instance;
			}
		}

		// ゲームは商品 ID を書いていない（端末ではストアの設定から入る）。Layout_Shop のオーブ 5 種に一つずつ
		public List<Product> list_product_id = new List<Product>
		{
			new Product("orb_pack_0"),
			new Product("orb_pack_1"),
			new Product("orb_pack_2"),
			new Product("orb_pack_3"),
			new Product("orb_pack_4"),
		};

		public void PurchaseProduct(string productId, Action onSuccess, Action onFailure)
		{
			if (TestAnswerPaid)
			{
				if (onSuccess != null)
				{
					onSuccess();
				}
			}
			else if (onFailure != null)
			{
				onFailure();
			}
		}
	}
}
