// Stand-in for the Unity engine's UI (not rebuilt): UnityEvents with the scene's persistent listeners
// and the code's own, the uGUI components, the event trigger and TextMesh Pro's text and dropdown.
// Nothing is drawn; the components keep their values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // One listener the scene file gives: a target object, a method on one of its components and
    // an optional fixed argument.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        // Persistent listeners first, then the code's, as Unity does; a throwing listener is logged.
        internal void Fire(object arg)
        {
            foreach (PersistentCall call in m_Calls.ToList()) Catch(() => Call(call, arg));
            foreach (Delegate listener in listeners.ToList())
                Catch(() => listener.DynamicInvoke(listener.Method.GetParameters().Length == 0 ? new object[0] : new[] { arg }));
        }

        static void Catch(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                EngineLoop.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }

        /// <summary>
        /// Searches every component of the target's GameObject and calls the first one that has a
        /// method of that name, even when the target is one particular component. Unity invokes the
        /// method on the target object itself.
        /// </summary>
        static void Call(PersistentCall call, object arg)
        {
            GameObject go = call.target as GameObject ?? (call.target as Component)?.gameObject;
            if (call.target == null || go == null) return;
            foreach (Component c in go.components.ToList())
            {
                MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == call.method
                    && x.GetParameters().Length == (call.argument != null || arg != null ? 1 : 0))
                    ?? c.GetType().GetMethods().FirstOrDefault(x => x.Name == call.method && x.GetParameters().Length == 0);
                if (m == null) continue;
                ParameterInfo[] p = m.GetParameters();
                object[] args = p.Length == 0 ? new object[0]
                    : new[] { call.argument != null ? Convert.ChangeType(call.argument, p[0].ParameterType, CultureInfo.InvariantCulture) : arg };
                m.Invoke(c, args);
                return;
            }
            EngineLoop.LogError("No method " + call.method + " on " + go.name);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Material material { get; set; }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
    }

    public struct ColorBlock
    {
        public Color disabledColor { get { return new Color(0.78f, 0.78f, 0.78f, 0.5f); } }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>
        /// Always returns a fresh ColorBlock with a fixed disabledColor, whatever the scene set.
        /// Unity returns the Selectable's configured colors.
        /// </summary>
        public ColorBlock colors { get { return new ColorBlock(); } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    // Setting the value fires onValueChanged when it changes, as in Unity.
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] internal SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            // This class has no minValue, maxValue or wholeNumbers, so any float is stored.
            // Unity's Slider clamps the value to its range, 0 to 1 by default, before comparing
            // and firing.
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Fire(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
        public int constraintCount;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight { get; set; }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Subtracts the rect's world position, ignores the camera, rotation and scale, and always
        /// returns true. Unity projects through the camera and returns false when the screen ray
        /// misses the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(screenPoint.x - rect.position.x, screenPoint.y - rect.position.y);
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, EndDrag = 14 }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        internal Vector2 delta;
        public Vector2 position { get; internal set; }
        public Camera pressEventCamera { get { return null; } }
        public bool IsPointerMoving() { return delta.x != 0 || delta.y != 0; }
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.Advertisements
{
    // Only imported by the scripts; nothing in it is used.
    internal static class Advertisement { }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TMP_Text : Graphic
    {
        [SerializeField] string m_text = string.Empty;
        public string text { get { return m_text; } set { m_text = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // Setting the value fires onValueChanged when it changes, as in TextMesh Pro.
    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] internal DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Fire(value);
            }
        }
    }
}
