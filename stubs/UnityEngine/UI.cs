// Stand-in for the Unity engine, written for this project: UnityEngine.Events, UnityEngine.UI,
// UnityEngine.EventSystems and UnityEngine.SceneManagement, with the members that the game's
// scripts, the player and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Listeners wired in the scene (persistent) stay when RemoveAllListeners drops the ones added
    /// from script.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>Wires a handler as the scene file would (set by the player).</summary>
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }

        public void RemoveAllListeners() { runtime.Clear(); }

        protected void Call(params object[] args)
        {
            foreach (Delegate d in persistent.Concat(runtime).ToList())
            {
                Delegate call = d;
                Host.Guard(d.Method.Name, () => call.DynamicInvoke(call is UnityAction ? null : args));
            }
        }

        internal UnityEventBase Copy(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(d => Retarget(d, map)).ToList();
            copy.runtime = runtime.Select(d => Retarget(d, map)).ToList();
            return copy;
        }

        private static Delegate Retarget(Delegate d, Dictionary<object, object> map)
        {
            return d.Target != null && map.TryGetValue(d.Target, out object t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }

        public void Invoke() { Call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg) { Call(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current
        {
            get { return Object.FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled); }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, with the builder registered under the name.</summary>
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public float value { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }
}
