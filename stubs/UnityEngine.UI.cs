// Stand-in for Unity's UI, event system and TextMeshPro, not their own code: graphics keep what is
// set on them and nothing is drawn. A raycaster hits the graphics whose world rect holds the pointer.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 velocity;
        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>Adds a hit for each active graphic under this object whose world rect holds the pointer.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var corners = new Vector3[4];
            foreach (var graphic in GetComponentsInChildren<Graphic>())
            {
                if (!graphic.enabled) continue;
                graphic.rectTransform.GetWorldCorners(corners);
                var rect = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
                if (rect.Contains(eventData.position)) resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject });
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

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

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
