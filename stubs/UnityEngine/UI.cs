// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): nothing is drawn; a Text or
// Toggle prints its changes; a Button or Toggle is pressed with the `send <object> OnSubmit` command; an event runs the
// persistent calls its scene or prefab list sets, then the listeners added by code; UI raycasts find nothing.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal List<Delegate> listeners = new List<Delegate>();
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>Each persistent call gets the event's argument if its method takes one, else none.</summary>
        internal void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                Engine.Call(call.target, call.methodName, Engine.Find(call.target.GetType(), call.methodName, args.Length) != null ? args : new object[0]);
        }
    }

    /// <summary>A method of a component set on an event by a scene or prefab list (`onClick=Object/Path.Method`).</summary>
    [Serializable]
    internal class PersistentCall
    {
        public Component target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in listeners.ToArray()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult { }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// The default reference resolution is 1080x1920 in this stub, while Unity's CanvasScaler
        /// starts at 800x600.
        /// </summary>
        public Vector2 referenceResolution { get; set; } = new Vector2(1080f, 1920f);
    }

    /// <summary>No UI hit-testing here: a UI raycast finds nothing.</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            // A null text is kept as null here, while Unity's setter stores an empty string in its
            // place.
            set
            {
                if (m_Text == value) return;
                m_Text = value;
                TextMesh.Show(this, value);
            }
        }

        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Selecting does nothing in this stub, while Unity's Select makes this object the event
        /// system's selected one.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A press of the button (the `send <object> OnSubmit` command): its listeners run while it is interactable.</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (interactable && gameObject.activeInHierarchy) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            // Setting isOn from code only prints the change, and only OnSubmit raises
            // onValueChanged, while Unity's setter raises onValueChanged on every change.
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (go.live && go.activeInHierarchy) Output.Line("toggle " + transform.Path + ": " + value);
            }
        }

        /// <summary>A tap on the toggle: it flips and tells its listeners.</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!interactable || !gameObject.activeInHierarchy) return;
            isOn = !isOn;
            onValueChanged.Invoke(isOn);
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain value with no range, while Unity's Slider clamps it between its minimum and
        /// maximum and raises onValueChanged when it changes.
        /// </summary>
        public float value { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
