/*
 * Exercises the shared framework on its own: timed actions and task handling in TaskManager, the
 * back key, the Singleton lookup, the coroutine delay helper and the two save helpers. Most tests
 * start the web-view top scene with Play.Start and then move the engine on one frame at a time
 * with EngineHost.Step, or up to a game-clock time with Play.Until. Results therefore depend on
 * that stepping, not on wall time. The nested Task, Probe and Saved classes are test doubles whose
 * counters, lists and text let the assertions see what the framework did.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	/// <summary>
	/// Counts DoInit and DoUpdate calls and adds its name to the shared asked list whenever DoBack
	/// is offered; asked starts null, so it must be assigned before DoBack can run.
	/// </summary>
	class Task : BaseTask
	{
		public int inits, updates;
		public bool takes_back;
		public List<string> asked;

		public override void DoInit() { inits++; }
		public override void DoUpdate() { updates++; }
		public override bool DoBack() { asked.Add(name); return takes_back; }
	}

	/// <summary>
	/// Probe declares nothing of its own, so whatever Instance and instance return comes from
	/// Singleton's lookup.
	/// </summary>
	class Probe : Singleton<Probe> { }

	/// <summary>
	/// Keeps its state in private fields, including a list and a DateTime; Show joins level, names
	/// and ticks, so one string comparison checks all three after a round trip.
	/// </summary>
	[Serializable]
	class Saved
	{
		int level;
		List<string> names = new List<string>();
		DateTime when;

		public Saved() { }
		public Saved(int l, DateTime w) { level = l; when = w; names.Add("剣"); names.Add("盾"); }
		public string Show() { return level + ":" + string.Join(",", names) + ":" + when.Ticks; }
	}

	[Fact]
	public void WaitAfterExecRunsActionsInTimeOrderOnTheGameClock()
	{
		Play.Start(Scenes.WebViewTop);
		var done = new List<string>();
		// Actions are queued latest first, so the asserted order proves they run by due time:
		// delay 0 runs on the first step, 0.2 within the next 0.3 s and 0.5 by 0.6 s.
		TaskManager.WaitAfterExec(0.5f, () => done.Add("late"));
		TaskManager.WaitAfterExec(0.2f, () => done.Add("soon"));
		TaskManager.WaitAfterExec(0f, () => done.Add("next"));
		Assert.Empty(done);
		EngineHost.Step();
		Assert.Equal(new[] { "next" }, done);
		Play.Until(Time.time + 0.3f);
		Assert.Equal(new[] { "next", "soon" }, done);
		Play.Until(Time.time + 0.3f);
		Assert.Equal(new[] { "next", "soon", "late" }, done);
	}

	[Fact]
	public void AddedTaskIsInitialisedOnceAndUpdatedEveryFrame()
	{
		Play.Start(Scenes.WebViewTop);
		var task = new GameObject("task").AddComponent<Task>();
		TaskManager.Add(task);
		// Adding the same task twice must still give one DoInit; the five steps then give exactly
		// five DoUpdate calls.
		TaskManager.Add(task);
		for (int i = 0; i < 5; i++)
		{
			EngineHost.Step();
		}
		Assert.Equal(1, task.inits);
		Assert.Equal(5, task.updates);
	}

	[Fact]
	public void BackKeyIsOfferedToTheTasksUntilOneTakesIt()
	{
		Play.Start(Scenes.WebViewTop);
		var asked = new List<string>();
		var first = new GameObject("first").AddComponent<Task>();
		var second = new GameObject("second").AddComponent<Task>();
		var third = new GameObject("third").AddComponent<Task>();
		first.asked = second.asked = third.asked = asked;
		second.takes_back = true;
		TaskManager.Add(first);
		TaskManager.Add(second);
		TaskManager.Add(third);
		// Tasks are asked in the order they were added, and asking stops at the first that returns
		// true, so third is never asked; once none takes the key, DoBack returns false.
		Assert.True(TaskManager.Instance.DoBack());
		Assert.Equal(new[] { "first", "second" }, asked);
		second.takes_back = false;
		Assert.False(TaskManager.Instance.DoBack());
	}

	[Fact]
	public void SingletonFindsTheSceneObjectEvenWhenInactive()
	{
		Play.Start(Scenes.WebViewTop);
		var go = new GameObject("probe");
		go.SetActive(false);
		// The component goes onto an object that is already inactive, so the lookup has to include
		// inactive scene objects.
		var probe = go.AddComponent<Probe>();
		Assert.Same(probe, Probe.Instance);
		Assert.Same(probe, Probe.instance);
	}

	[Fact]
	public void MethodWaitAfterExecRunsItsActionAfterTheDelay()
	{
		Play.Start(Scenes.WebViewTop);
		bool ran = false;
		var start = Time.time;
		// The coroutine needs a running host, and the main camera's CameraMoveScript serves; the
		// checks at 0.9 s and 1.1 s bracket the one-second delay.
		Camera.main.GetComponent<CameraMoveScript>().StartCoroutine(Method.WaitAfterExec(1f, () => ran = true));
		Play.Until(start + 0.9f);
		Assert.False(ran);
		Play.Until(start + 1.1f);
		Assert.True(ran);
	}

	[Fact]
	public void FileConvRoundTripsPrivateFields()
	{
		var saved = new Saved(7, new DateTime(2018, 4, 1, 12, 0, 0));
		Assert.Equal(saved.Show(), FileConv.ToObject<Saved>(FileConv.ToString(saved)).Show());
	}

	[Fact]
	public void MissingListIsEmptyAndSavedListComesBack()
	{
		Play.Start(Scenes.WebViewTop);
		// A key that was never saved loads as an empty list rather than null.
		Assert.Empty(PlayerPrefsUtility.LoadList<string>("NO_SUCH_KEY"));
		PlayerPrefsUtility.SaveList("NAMES", new List<string> { "a", "b" });
		Assert.Equal(new[] { "a", "b" }, PlayerPrefsUtility.LoadList<string>("NAMES"));
	}
}
