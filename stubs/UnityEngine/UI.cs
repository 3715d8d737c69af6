// Stand-in for the Unity engine, not the engine itself: the UI components, pointer events and events the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        // the event goes to the target's handlers, else to those of its nearest parent that has any
        public static GameObject ExecuteHierarchy<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> functor)
        {
            for (var transform = target.transform; transform != null; transform = transform.parent)
            {
                var handlers = transform.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
                if (handlers.Count > 0)
                {
                    handlers.ForEach(h => Engine.Safe(() => functor(h, eventData)));
                    return transform.gameObject;
                }
            }
            return null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field: assigning it neither clamps the value nor raises an event, unlike Unity's
        /// Slider.
        /// </summary>
        public float value;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        bool on;
        ToggleGroup toggleGroup;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        // turning one on turns the others of its group off
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (on && toggleGroup != null)
                {
                    toggleGroup.toggles.Where(t => t != this).ToList().ForEach(t => t.isOn = false);
                }
                onValueChanged.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                toggleGroup?.toggles.Add(this);
            }
        }

        // the one that is on in a group stays on
        public void OnPointerClick(PointerEventData eventData) => isOn = !on || toggleGroup != null;

        internal override Component Clone()
        {
            var clone = (Toggle)base.Clone();
            clone.onValueChanged = new Events.UnityEvent<bool>();
            return clone;
        }
    }

    /// <summary>
    /// Has no allowSwitchOff, so a click never turns off the group's active toggle. This matches
    /// Unity only when allowSwitchOff is false.
    /// </summary>
    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
    }
}
