// Stand-in for Unity's UI, pointer events and scene loading (UnityEngine.UI, .EventSystems,
// .SceneManagement): texts and images hold what they show; the start raises the pointer events with
// the board point under the pointer in pointerCurrentRaycast.worldPosition.
namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems {
    public struct RaycastResult { public Vector3 worldPosition; }
    public class PointerEventData { public RaycastResult pointerCurrentRaycast; }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// <summary>The scene is built by the start at the end of the frame, or after the command that asked for it.</summary>
        public static void LoadScene(int index) { Engine.RequestScene(index); }
    }
}
