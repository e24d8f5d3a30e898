// Stand-in for the Chartboost SDK (ChartboostSDK.Chartboost, CBLocation): no interstitial is ever cached or shown.
namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		public static void showInterstitial(CBLocation location) { }
	}
}
