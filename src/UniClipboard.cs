/*
 * Static SetText and GetText forward to a lazily created board. AndroidBoard calls static methods
 * of a Java class, and EditorBoard reads and writes GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

public class UniClipboard {

	static IBoard _board = null;
	/// <summary>
	/// Created on first use and reused afterwards: an AndroidBoard on Android, else an EditorBoard.
	/// </summary>
	static IBoard board{
		get{
			if(_board == null){
				_board = (Application.platform == RuntimePlatform.Android) ? (IBoard)new AndroidBoard() : new EditorBoard();
			}
			return _board;
		}
	}

	public static void SetText(string str){
    Debug.Log("SetText");
		board.SetText(str);
	}

	public static string GetText(){
		return board.GetText();
	}
}

class EditorBoard : IBoard {
	public void SetText(string str){
		GUIUtility.systemCopyBuffer = str;
	}
  
	public string GetText(){
		return GUIUtility.systemCopyBuffer;
	}
}

class AndroidBoard : IBoard {
	/// <summary>
	/// The Java class is looked up when the AndroidBoard is constructed, which happens on the first
	/// SetText or GetText call on Android.
	/// </summary>
	AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
	public void SetText(string str){
    Debug.Log("Set Text At AndroidBoard: " + str);
		cb.CallStatic("setText", str);
	}

	public string GetText(){
		var result = cb.CallStatic<string>("getText");
		return result;
	}
}
