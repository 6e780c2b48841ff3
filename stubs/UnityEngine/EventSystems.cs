// Stand-in for UnityEngine.EventSystems: the raycast answers which UI objects are under a screen
// point, topmost first (the object the host clicks, else the laid-out panels that contain it).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject go in Host.RaycastUI(eventData.position))
            {
                raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
