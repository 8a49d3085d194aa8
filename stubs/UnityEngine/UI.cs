// Stand-in for Unity's UI (UnityEngine.UI), its event system (UnityEngine.EventSystems) and
// UnityEvent (UnityEngine.Events): plain state, selection messages and inspector-wired clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Holds the calls that the Unity inspector would wire (target, method, argument); Instantiate
    /// points a target inside the copied hierarchy at its copy.
    /// </summary>
    public class UnityEvent
    {
        private List<(Object target, string method, object[] args)> _persistent = new List<(Object, string, object[])>();
        private List<UnityAction> _runtime = new List<UnityAction>();

        public void AddListener(UnityAction call) { _runtime.Add(call); }

        /// <summary>Not Unity API: the host wires the scene's calls as the inspector would.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            _persistent.Add((target, method, args));
        }

        public void Invoke()
        {
            foreach (var call in _persistent.ToList())
            {
                var m = call.target.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public);
                m.Invoke(call.target, call.args);
            }
            foreach (var call in _runtime.ToList()) call();
        }

        internal UnityEvent CopyWith(Func<Object, Object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy._persistent = _persistent.Select(c => (remap(c.target), c.method, c.args)).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        private GameObject _selected;

        /// <summary>Not Unity API: the host says whether the pointer is over a UI element.</summary>
        public static bool PointerOverUI;

        public GameObject currentSelectedGameObject { get { return _selected; } }

        private void Awake() { current = this; }

        /// <summary>
        /// Returns the host's flag. Unity decides this by raycasting the pointer against the UI.
        /// </summary>
        public bool IsPointerOverGameObject() { return PointerOverUI; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == _selected) return;
            var data = new BaseEventData(this);
            if (_selected != null)
            {
                foreach (var h in _selected.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
            }
            _selected = selected;
            if (selected != null)
            {
                foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct Navigation
    {
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Navigation navigation;

        public void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// A plain field: setting it moves no content, unlike Unity's ScrollRect.
        /// </summary>
        public Vector2 normalizedPosition;
    }

    public class GridLayoutGroup : UIBehaviour { }
}

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private float _alpha = 1;
        public void SetAlpha(float alpha) { _alpha = alpha; }
    }
}
