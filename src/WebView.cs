/*
 * Page showing a UniWebView with buttons leading to the device video view and album view; Init
 * turns off the web view's back button, bounce and zoom, and Show toggles both this object and the
 * web view.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebView : MonoBehaviour
{
    public Button m_CameraButton;
    public Button m_AlbumButton;
    //网页浏览
    public UniWebView m_UniWebView; 

    public void Init()
    {
        m_CameraButton.onClick.AddListener(OnCamera);
        m_AlbumButton.onClick.AddListener(OnAlbum);
        m_UniWebView.backButtonEnable = false;
        m_UniWebView.bouncesEnable = false;
        m_UniWebView.zoomEnable = false;
    }

    public void OnCamera()
    {
        Main.ToDeviceVideoView();
    }

	public void OnAlbum()
	{
		Main.ToAlbumView(true);
	}
    public void Show(bool isShow, string _URL="")
    {
        this.gameObject.SetActive(isShow);
        if (isShow)
        {
            m_UniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            //display url
            if (_URL != string.Empty)
            {
                // A URL is loaded only when one is passed, so Show(true) with the default shows
                // the web view without loading anything.
                m_UniWebView.Load(_URL);
            }
        }
        else
        {
            m_UniWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
    }

    // 主程序更新
    void Update() 
    {
	}

}
