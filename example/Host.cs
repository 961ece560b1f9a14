/*
 * Turns typed lines into phone input for the app and prints what it shows as indented text.
 * Command sets keys, axes, touches or the gyroscope on the Input class, runs one frame through
 * PlayerLoop (handing it a tap for a number command), then lifts every finger. Screen walks each
 * active object under PlayerLoop.Roots depth first and numbers every Button and Toggle it prints
 * into s_Controls. Command's numbers index that list, so a number always refers to the controls
 * listed by the most recent Screen call, and one must have run before a number can tap anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part on the phone, driven by typed commands: taps, the back key, touches and the
/// gyroscope, a frame after each, and the screen as text.
/// </summary>
public static class Host
{
    // The engine's mouse axes move by a tenth of the finger's pixels.
    const float AxisPerPixel = 0.1f;

    /// <summary>
    /// Holds the controls in print order; number n in Command picks element n - 1, and Screen
    /// clears it before refilling.
    /// </summary>
    static readonly List<MonoBehaviour> s_Controls = new List<MonoBehaviour>();

    /// <summary>
    /// A number taps that control of the last screen; back, drag DX DY, pinch D, tilt X Y Z and
    /// wait N. Each runs a frame.
    /// </summary>
    public static void Command(string line)
    {
        // A blank line gives no words, so FirstOrDefault is null and the null case only runs a
        // frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every word after the first must parse as a float, so "drag 4 x" throws FormatException
        // and "drag 4" throws IndexOutOfRangeException when values[1] is read; Program.cs catches
        // both and prints the command list.
        float[] values = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        // Stays null except for a number command; it is handed to the frame below rather than run
        // here.
        Action tap = null;
        switch (words.FirstOrDefault())
        {
            case "back":
                Input.PressKey(KeyCode.Escape);
                break;
            case "drag":
                // The finger sits at the fixed point (500, 500) moved by the offsets: "drag 40
                // -20" puts it at (540, 480) and sets Mouse X to 4 and Mouse Y to -2.
                Input.touches = new[] { Finger(TouchPhase.Moved, 500 + values[0], 500 + values[1]) };
                Input.SetAxis("Mouse X", values[0] * AxisPerPixel);
                Input.SetAxis("Mouse Y", values[1] * AxisPerPixel);
                break;
            case "pinch":
                // Two fingers 200 pixels apart; the second lands in this extra frame and moves in
                // the next one, so "pinch 100" widens the gap from 200 to 300 over two frames.
                Input.touches = new[] { Finger(TouchPhase.Stationary, 400, 500), Finger(TouchPhase.Began, 600, 500) };
                PlayerLoop.RunFrame();
                Input.touches = new[] { Finger(TouchPhase.Stationary, 400, 500), Finger(TouchPhase.Moved, 600 + values[0], 500) };
                break;
            case "tilt":
                // Angles are degrees; the attitude stays set for later commands, unlike touches,
                // which are cleared after each one.
                Input.gyro.attitude = Quaternion.Euler(values[0], values[1], values[2]);
                break;
            case "wait":
                // Counts from 1 because the frame run after the switch is the last one: "wait 5"
                // runs four here plus one, and "wait 0" still runs one.
                for (int i = 1; i < values[0]; i++) PlayerLoop.RunFrame();
                break;
            // Only whole numbers from 1 to the count of listed controls match; "0", "1.5" or a
            // number past the list fall to default and are reported as unknown.
            case string number when int.TryParse(number, out int n) && n >= 1 && n <= s_Controls.Count:
                MonoBehaviour control = s_Controls[n - 1];
                tap = () =>
                {
                    // A Button runs its click listeners; anything else in the list is a Toggle and
                    // is set on, which leaves an already-on toggle on.
                    if (control is Button button) button.onClick.Invoke();
                    else ((Toggle)control).isOn = true;
                };
                break;
            case null:
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        PlayerLoop.RunFrame(tap);
        // Input keeps touches until they are replaced, so the fingers are lifted here to keep one
        // command's touches out of the next.
        Input.touches = new Touch[0];
    }

    static Touch Finger(TouchPhase phase, float x, float y)
    {
        return new Touch { phase = phase, position = new Vector2(x, y) };
    }

    /// <summary>
    /// The visible objects with their texts, values and pictures, a number on each visible button
    /// and toggle, then the camera and the sound.
    /// </summary>
    public static string Screen()
    {
        // Numbering restarts at 1 on each call, so numbers from an earlier listing may point at
        // other controls now.
        s_Controls.Clear();
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in PlayerLoop.Roots)
        {
            Print(root, 0, text);
        }
        // Main.gMain is set in Main.Awake, so Main must have woken before the first call, which is
        // why Program.cs runs a frame before printing.
        FreeCamera camera = Main.gMain.FreeCamera;
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera: view mode {0}, field of view {1:F1}, rotation {2}, gyro {3}",
            camera.ViewMode, camera.GetComponent<Camera>().fieldOfView, camera.transform.rotation, Main.gMain.isUseGyro ? "on" : "off"));
        // Prints the loudest absolute sample: samples -0.5 and 0.25 print 0.500.
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "sound level {0:F3}", PlayerLoop.AudioOut.Max(Math.Abs))).AppendLine();
        return text.ToString();
    }

    static void Print(GameObject go, int depth, StringBuilder text)
    {
        // Returning here skips the whole subtree, so controls under a hidden view get no number
        // and cannot be tapped.
        if (!go.activeSelf) return;
        // Two spaces per level of depth.
        text.Append(' ', depth * 2).Append(go.name);
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Button button:
                    s_Controls.Add(button);
                    // The shown number is the control's 1-based place in s_Controls, the one
                    // Command takes.
                    text.Append(" [" + s_Controls.Count + "]");
                    break;
                case Toggle toggle:
                    s_Controls.Add(toggle);
                    text.Append(" [" + s_Controls.Count + "] " + (toggle.isOn ? "on" : "off"));
                    break;
                case Text label:
                    text.Append(" \"" + label.text + "\"");
                    break;
                case Slider slider:
                    text.Append(" " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
                    break;
                case RawImage image when image.texture != null:
                    text.Append(" picture " + image.texture.width + "x" + image.texture.height);
                    break;
                case MeshRenderer renderer:
                    // Prints the size of the material's _Y texture and its first raw byte with the
                    // _EFF_COLOR vector.
                    Texture2D y = (Texture2D)renderer.material.GetTexture("_Y");
                    text.Append(" video " + y.width + "x" + y.height + ", first pixel " + y.GetRawTextureData()[0] + ", effect " + renderer.material.GetVector("_EFF_COLOR"));
                    break;
                case UniWebView page:
                    // A showing page prints its last loaded URL, or "no page" when none was
                    // loaded.
                    text.Append(page.isShowing ? " showing " + (page.url ?? "no page") : " hidden");
                    break;
            }
        }
        text.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Print(go.transform.GetChild(i).gameObject, depth + 1, text);
        }
    }
}
