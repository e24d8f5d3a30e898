/*
 * Each frame, runs the delayed actions that are due, then calls DoUpdate on registered tasks whose
 * object is active and enabled. It also offers the back key to tasks in registration order. The
 * instance is found or created on first access and survives scene loads. Exceptions from actions
 * and tasks are collected so the others still run, then rethrown at the end of Update.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using CommonLib;

// タスク管理: 登録したタスクの更新、時間待ち実行、戻るキーの振り分け。
// 初めて使われたときに自分の GameObject を作る (シーンをまたいで残る)
public class TaskManager : MonoBehaviour
{
	// 時間待ちの実行
	class Wait
	{
		public float time;		// 実行する時刻 (Time.time)
		/// <summary>
		/// A wait added during a frame never runs in that same frame, even with a delay of 0.
		/// </summary>
		public int frame;		// 登録したフレーム。同じフレームのうちには実行しない
		public Action act;
	}

	const float TIME_EPSILON = 0.0001f;

	static TaskManager s_instance;

	// 登録順
	List<BaseTask> list_task = new List<BaseTask>();
	// 時刻順 (同じ時刻は登録順)
	List<Wait> list_wait = new List<Wait>();

	public static TaskManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<TaskManager>(true);
			}
			if (s_instance == null)
			{
				GameObject obj = new GameObject("TaskManager");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<TaskManager>();
			}
			return s_instance;
		}
	}

	// 登録してすぐ DoInit、以後はタスクのオブジェクトが有効な間 毎フレーム DoUpdate
	public static void Add(BaseTask _task)
	{
		if (_task == null)
		{
			Debug.LogWarning("TaskManager.Add: task is null");
			return;
		}
		List<BaseTask> list = Instance.list_task;
		// Duplicates are ignored, so DoInit runs once per task.
		if (list.Contains(_task))
		{
			return;
		}
		list.Add(_task);
		_task.DoInit();
	}

	// _time 秒後 (ゲーム時間) に実行。0 なら次のフレーム
	public static void WaitAfterExec(float _time, Action _act)
	{
		if (_act == null)
		{
			return;
		}
		Wait wait = new Wait { time = Time.time + Mathf.Max(0f, _time), frame = Time.frameCount, act = _act };
		List<Wait> list = Instance.list_wait;
		int idx = list.Count;
		// Scans back from the end and inserts after the last entry whose time is not later.
		// Example: times [1,2,2,3] with a new 2 insert at index 3, so equal times keep
		// registration order.
		while (idx > 0 && list[idx - 1].time > wait.time)
		{
			idx--;
		}
		list.Insert(idx, wait);
	}

	// 戻るキーを登録順に有効なタスクへ渡し、受け取ったタスクがあれば true
	public bool DoBack()
	{
		// Iterates a copy, so tasks may be added or removed during the loop. Earlier-registered
		// tasks get the first chance.
		foreach (BaseTask task in list_task.ToArray())
		{
			if (IsAwake(task) && task.DoBack())
			{
				return true;
			}
		}
		return false;
	}

	void Update()
	{
		List<Exception> errors = null;

		// 時間が来たもの (フレームを積んだ誤差は許す)
		for (int i = 0; i < list_wait.Count && list_wait[i].time <= Time.time + TIME_EPSILON; )
		{
			Wait wait = list_wait[i];
			// Same-frame waits are skipped, but the scan continues to later due entries.
			if (wait.frame >= Time.frameCount)
			{
				i++;
				continue;
			}
			list_wait.RemoveAt(i);
			Exec(wait.act, ref errors);
			// 実行中に増減するので先頭から見直す
			i = 0;
		}

		// 登録タスク (消えたものは外す)
		list_task.RemoveAll(task => task == null);
		foreach (BaseTask task in list_task.ToArray())
		{
			if (IsAwake(task))
			{
				Exec(task.DoUpdate, ref errors);
			}
		}

		// 例外は全部回してから投げ直す (エンジンが記録する)
		if (errors != null)
		{
			if (errors.Count == 1)
			{
				// A single exception is rethrown with its original stack trace. Several are
				// wrapped together in an AggregateException.
				ExceptionDispatchInfo.Capture(errors[0]).Throw();
			}
			throw new AggregateException(errors);
		}
	}

	// Unity の Update と同じく、オブジェクトがアクティブでコンポーネントが有効なときだけ
	static bool IsAwake(BaseTask _task)
	{
		return _task != null && _task.enabled && _task.gameObject.activeInHierarchy;
	}

	// 一つが例外を出しても他は続ける
	static void Exec(Action _act, ref List<Exception> _errors)
	{
		try
		{
			_act();
		}
		catch (Exception e)
		{
			if (_errors == null)
			{
				_errors = new List<Exception>();
			}
			_errors.Add(e);
		}
	}
}
