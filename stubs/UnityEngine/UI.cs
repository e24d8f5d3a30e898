// Stand-in for UnityEngine.UI (Unity's uGUI): Text, Image, RawImage and Button holding their values; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Button : MonoBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
