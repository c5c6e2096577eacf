// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events), pointer events
// (UnityEngine.EventSystems) and scene management: the widgets hold their state, a Button's
// onClick holds the prefab's persistent listeners and the ones added in code. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEventBase
    {
        /// <summary>A listener the prefab sets: target component, method name, optional argument.</summary>
        internal class Persistent { public Object target; public string method; public object argument; }
        internal readonly List<Persistent> persistent = new List<Persistent>();

        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistent.Add(new Persistent { target = target, method = method, argument = argument });
        }

        internal void InvokePersistent()
        {
            foreach (Persistent p in persistent.ToArray())
            {
                if (p.target == null) continue;
                MethodInfo m = p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public);
                Engine.Call((Component)p.target, m, m.GetParameters().Length == 0 ? null : new object[] { p.argument });
            }
        }

        internal void CopyTo(UnityEventBase clone, Func<object, object> map)
        {
            foreach (Persistent p in persistent)
                clone.persistent.Add(new Persistent { target = (Object)map(p.target), method = p.method, argument = p.argument });
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        /// <summary>
        /// Persistent listeners are not called here, unlike the UnityEvent above and unlike Unity,
        /// whose UnityEvent&lt;T0&gt; calls them too.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current = new EventSystem();
        /// <summary>UI is clicked by name through the host, so a raycast finds nothing.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
        public int clickCount;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>One scene only: nothing here is called.</summary>
    public static class SceneManager { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((Graphic)clone).color = color;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((Text)clone).text = text;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((Image)clone).sprite = sprite;
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : Behaviour
    {
        public SpriteState spriteState;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Invokes onClick whenever it is called, unlike Unity, which ignores clicks that are not
        /// from the left button and clicks on a button that is inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }

        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((Button)clone).spriteState = spriteState;
            onClick.CopyTo(((Button)clone).onClick, map);
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((InputField)clone).text = text;
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// Values written here are not clamped, unlike Unity, which keeps value between 0 and 1.
        /// </summary>
        public float value;
    }
}
