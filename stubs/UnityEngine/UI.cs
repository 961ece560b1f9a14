// Stand-in for the Unity engine's UI and events: controls keep their values, and the host taps a
// control by invoking its event. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        UnityAction m_Calls;
        public void AddListener(UnityAction call) => m_Calls += call;
        public void RemoveAllListeners() => m_Calls = null;
        public void Invoke() => m_Calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> m_Calls;
        public void AddListener(UnityAction<T0> call) => m_Calls += call;
        public void RemoveAllListeners() => m_Calls = null;
        public void Invoke(T0 arg0) => m_Calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// No clamp here; Unity clamps value to minValue..maxValue and raises onValueChanged.
        /// </summary>
        public float value;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
