/*
 * Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): buttons, toggles,
 * sliders, images and texts, and the base classes that src/DragonBones/UnityUGUIDisplay.cs
 * overrides. A host click reaches Button.onClick only while the button is enabled and shown.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        public bool cull;

        public void SetMesh(Mesh mesh)
        {
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5,
    }

    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material = new Material();

        public virtual Texture mainTexture { get { return material.mainTexture; } }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        public virtual void SetMaterialDirty()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, IShown
    {
        public Sprite sprite;
        public float fillAmount = 1;

        public string Shown()
        {
            if (!enabled)
            {
                return "(image hidden)";
            }
            string text = sprite != null ? "[" + sprite.name + "]" : "";
            text += color.r < 1 ? " (grey)" : "";
            return fillAmount < 1 ? text + " fill " + fillAmount.ToString("0.##") : text;
        }
    }

    public class Text : MaskableGraphic, IShown
    {
        public string text = "";

        public string Shown()
        {
            return "\"" + text.Replace("\n", "\\n") + "\"";
        }
    }

    public class Button : MonoBehaviour, IShown
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public string Shown()
        {
            return enabled ? "<button>" : "<button, disabled>";
        }
    }

    /// <summary>While shown, keeps one of its toggles on: turning one on turns the others off.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : MonoBehaviour, IShown
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        private bool on;

        /// <summary>A changed value fires onValueChanged.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                bool grouped = group != null && group.isActiveAndEnabled && isActiveAndEnabled;
                // This stub blocks every switch-off in an active group that disallows it. Unity
                // blocks one only when no other toggle in the group is on.
                if (on == value || (grouped && !value && !group.allowSwitchOff))
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(value);
                // This stub finds members among the group's children and fires its own event
                // first. Unity finds members by their group field and turns the others off first.
                if (grouped && value)
                {
                    foreach (Toggle other in group.GetComponentsInChildren<Toggle>())
                    {
                        if (other != this && other.group == group && other.on)
                        {
                            other.on = false;
                            other.onValueChanged.Invoke(false);
                        }
                    }
                }
            }
        }

        public string Shown()
        {
            return on ? "<toggle on>" : "<toggle off>";
        }
    }

    public class Slider : MonoBehaviour, IShown
    {
        private float current;

        public float value
        {
            get { return current; }
            // This stub clamps to 0..1 and fires no event. Unity's Slider clamps to
            // minValue..maxValue and raises onValueChanged.
            set { current = Mathf.Clamp01(value); }
        }

        public string Shown()
        {
            return "<slider " + current.ToString("0.##") + ">";
        }
    }
}
