// Stand-in for the Unity engine's UI: images, texts and buttons, with only the members that the
// game's scripts and the example call. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		private float fill = 1f;

		public Sprite sprite;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Math.Clamp(value, 0f, 1f); }
		}
	}

	public class Text : MonoBehaviour
	{
		public string text = string.Empty;

		public Color color;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// The scene's OnClick list; an exception in a listener is logged, as in Unity.
		/// </summary>
		public class ButtonClickedEvent
		{
			private Action listeners;

			public void AddListener(Action call)
			{
				listeners += call;
			}

			public void Invoke()
			{
				try
				{
					listeners?.Invoke();
				}
				catch (Exception e)
				{
					Debug.Log(e);
				}
			}
		}
	}
}
