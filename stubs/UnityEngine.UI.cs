// Stand-in for UnityEngine.Events, .UI, .EventSystems, .Playables, .Timeline and .Rendering, and for
// TextMeshPro's TMPro (Unity's own UI parts; no registry serves them). Nothing is drawn: the host's
// click reaches Buttons, Toggles and pointer-down handlers. 유니티 UI 대용.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityHost;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : MonoBehaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;
        private ToggleGroup toggleGroup;

        // 새 값이면 알리고, 켜질 때는 같은 그룹의 나머지를 끈다
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (value && toggleGroup != null)
                {
                    foreach (Toggle other in toggleGroup.toggles.Where(t => t != this).ToArray())
                    {
                        other.isOn = false;
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                toggleGroup?.toggles.Add(this);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();

        /// <summary>
        /// This stub stores the flag but never reads it, so a group's only toggle can still be
        /// turned off. In Unity, a group that disallows switching off keeps that toggle on.
        /// </summary>
        public bool allowSwitchOff { get; set; }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(t => t != null && t.isOn && t.gameObject.activeInHierarchy).ToList();
        }
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// This stub keeps any value as given. Unity's Slider clamps the value to its minimum and
        /// maximum, which are 0 and 1 by default.
        /// </summary>
        public float value { get; set; }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get { return Host.Active<EventSystem>().FirstOrDefault(); } }

        // 호스트의 손가락이 UI를 누르는 동안에만 그 오브젝트를 알린다
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (Host.over != null)
            {
                raycastResults.Add(new RaycastResult { gameObject = Host.over });
            }
        }
    }
}

namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
    }

    public struct Playable
    {
        internal PlayableBehaviour behaviour;
    }

    public abstract class PlayableBehaviour
    {
    }

    public abstract class PlayableAsset : Object
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private T behaviour;

        // 타임라인처럼 템플릿의 사본을 쥔다
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template)
        {
            return new ScriptPlayable<T> { behaviour = Host.Copy(template) };
        }

        public T GetBehaviour()
        {
            return behaviour;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable { behaviour = playable.behaviour };
        }
        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            return new ScriptPlayable<T> { behaviour = (T)playable.behaviour };
        }
    }
}

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}

namespace UnityEngine.Rendering
{
    // 스크립트가 이 네임스페이스를 using 하므로 비어 있지 않게 둔다
    internal static class Namespace
    {
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
