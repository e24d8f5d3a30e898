// Stand-in for the Bead SDK (UnityBeadSDK, the 480 end-of-app ad): the ad never loads or shows.
public class UnityBeadSDK
{
	public void initializeBead480AD(string adId) { }

	public void show480AD() { }
}
