// Stand-in for the engine's UI library, event-system drag interfaces and timeline player:
// plain components that keep what the scripts set on them.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
        public bool IsActive() => isActiveAndEnabled;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public bool playing { get; private set; }
        /// <summary>
        /// Play only sets this flag in this stub, while the engine's director also evaluates its
        /// timeline over the following frames.
        /// </summary>
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
