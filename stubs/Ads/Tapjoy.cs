// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy, TJPlacement, TJActionRequest): it never connects, so no event
// is raised, no placement has content and nothing is shown.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnAwardCurrencyResponse;
		public static event Action<string> OnAwardCurrencyResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action OnVideoStart;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoComplete;

		// 接続の答えは来ない（失敗を返すとゲームが即座に再接続を繰り返すため）
		public static void Connect() { }

		/// <summary>
		/// No balance arrives in this stub, whereas the SDK answers with
		/// OnGetCurrencyBalanceResponse or OnGetCurrencyBalanceResponseFailure.
		/// </summary>
		public static void GetCurrencyBalance() { }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		private readonly string name;

		private TJPlacement(string name)
		{
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		public string GetName()
		{
			return name;
		}

		// 答えは来ない（失敗を返すとゲームが即座に再要求を繰り返すため）
		public void RequestContent() { }

		public bool IsContentAvailable()
		{
			return false;
		}

		public void ShowContent() { }
	}

	public class TJActionRequest
	{
		public void Completed() { }
	}
}
