// A stand-in for Unity's engine types: the event system that tells whether a press lands on a UI element.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current;

		// The UI elements on screen: each a GameObject with its screen rectangle, in pixels from the bottom-left corner.
		public readonly List<(GameObject gameObject, float x, float y, float width, float height)> elements =
			new List<(GameObject gameObject, float x, float y, float width, float height)>();

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			Vector2 p = eventData.position;
			// Unlike Unity's, this does not clear raycastResults first.
			foreach (var element in elements)
			{
				if (p.x >= element.x && p.x <= element.x + element.width && p.y >= element.y && p.y <= element.y + element.height)
					raycastResults.Add(new RaycastResult { gameObject = element.gameObject });
			}
		}
	}

	public class PointerEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}
