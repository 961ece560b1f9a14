// Stand-in for the UniWebView plug-in (a native web view on the phone): it shows nothing, and
// keeps whether it shows, the last URL it was told to load, and its flags.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public bool backButtonEnable = true;
    public bool bouncesEnable = true;
    public bool zoomEnable = true;

    public bool isShowing { get; private set; }
    public string url { get; private set; }

    public void Show(bool fade, UniWebViewTransitionEdge edge, float duration, Action completionHandler) => isShowing = true;

    public void Hide(bool fade, UniWebViewTransitionEdge edge, float duration, Action completionHandler) => isShowing = false;

    public void Load(string url) => this.url = url;
}
