using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
	static bool Shown<T>() where T : Component
	{
		var c = Object.FindObjectOfType<T>();
		return c != null && c.gameObject.activeInHierarchy;
	}

	// Plays the dungeon as a player would until the clear screen: pages the navigator, taps what lies on
	// the floor, walks and attacks, and retries after a game over.
	internal static void PlayToTheClear()
	{
		for (int i = 0; i < 300 && !Shown<Layout_Clear>(); i++)
		{
			if (Shown<Layout_GameOver>())
			{
				Play.Do("tap Layout_GameOver.OnClickRetry");
			}
			else if (Shown<DialogNavigator>())
			{
				Play.Do("tap DialogNavigator.OnClickClose");
			}
			else
			{
				Play.Do("tap UiMainGame.OnClickActionCenter");
				foreach (var item in EngineHost.SceneObjects.Where(o => o.activeInHierarchy && o.layer == LayerMask.NameToLayer("_3D") && o.GetComponent<BoxCollider>() != null).ToList())
				{
					Play.Do("touch " + item.name);
				}
			}
		}
		Assert.True(Shown<Layout_Clear>(), Play.Screen() + Play.Log.ToString().Substring(System.Math.Max(0, Play.Log.ToString().Length - 3000)));
	}

	[Fact]
	public void ANormalQuestSpendsStaminaAndItsClearCommitsTheRewardsAtHome()
	{
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
		Play.AtHome("パーシヴァル");
		Play.Do("back", "back", "back");
		var sheet = DatabaseManager.DungeonArea.cell_list[0].list_name;
		int gold = SaveDataManager.Gold;
		int stamina = SaveDataManager.Stamina;
		Play.Do("tap Scene_Home.OnClickQuest", "tap Quest_Dungeon_Row.OnClickSelf", "tap Quest_Area_Row.OnClickSelf", "wait 2",
			"tap Quest_Friend_Row.OnClickSelf", "tap Layout_Quest.OnClickQuestStart", "wait 5", "tap Layout_LoadingAd.OnClickClose", "wait 2");
		Assert.Equal(Scene_Home.Root.MainGame, Scene_Home.Instance.CurrentRoot);
		Assert.True(SaveDataManager.Stamina < stamina);
		PlayToTheClear();
		Play.Do("tap Layout_Clear.OnClickNext");
		Assert.Equal(Scene_Home.Root.Home, Scene_Home.Instance.CurrentRoot);
		Assert.True(SaveDataManager.Gold > gold);
		Assert.Equal(1, SaveDataManager.Instance.GetCurrentAreaIdx(sheet));
		Assert.Contains("[DialogNavigator]", Play.Screen());
		Assert.Empty(EngineHost.Errors);
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", null);
	}
}
