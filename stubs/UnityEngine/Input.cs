// Stand-in for the Unity engine's input: the host sets keys, touches, axes and the gyroscope
// before a frame, and the scripts read them during it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public class Gyroscope
    {
        public bool enabled;
        /// <summary>
        /// The phone's attitude, set by the host.
        /// </summary>
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        /// <summary>
        /// The fingers on the screen; they stay until the host changes them.
        /// </summary>
        public static Touch[] touches = new Touch[0];
        public static readonly Gyroscope gyro = new Gyroscope();

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0;

        /// <summary>
        /// Host side: a key press and axis moves hold for the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key) => s_KeysDown.Add(key);
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_Axes.Clear();
        }
    }
}
