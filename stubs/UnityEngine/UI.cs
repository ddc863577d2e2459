// Stand-in for Unity's UI components and EventSystem: they keep their state (text, colour, sprite, scroll position); nothing is drawn.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current
		{
			get
			{
				foreach (var c in Component.all) if (c is EventSystem e && e.live) return e;
				return null;
			}
		}

		// True while the last touch was queued as lying on the UI (Input.QueueTouch overUI).
		public bool IsPointerOverGameObject() { return Input.overUI; }
		/// <summary>
		/// The pointer id is ignored in this stub, so any id gives the flag of the last queued
		/// touch, unlike Unity, which asks about the pointer with that id.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId) { return Input.overUI; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public override void SetNativeSize()
		{
			if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic { }

	public class Selectable : UIBehaviour { }

	public class Button : Selectable { }

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
	}

	public class Mask : UIBehaviour { }

	public class CanvasScaler : UIBehaviour { }

	public class GraphicRaycaster : UIBehaviour { }
}
