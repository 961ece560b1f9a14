/*
 * Drives the live camera screen: it starts frame receiving when shown and stops it when hidden,
 * switches the visible buttons between video and photo mode, and sends record and snapshot
 * commands to the camera through CamAPI. m_pDevice and m_DrawCallBackFunc come from the VideoView
 * base. The device handle is copied from Main on init and again on every reconnect.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class DeviceVideoView : VideoView
{ 
    public GameObject DeviceVideoViewRoot;

    public Button m_StartRecButton;
    public Button m_SnapshotButton;
    public Button m_StopRecButton;
    public Button m_AlbumButton;

    public Toggle m_VideoModeButton;
    public Toggle m_PhotoModeButton;


    public override void OnInit()
    {
        m_StartRecButton.onClick.AddListener(OnStartRec);
        m_SnapshotButton.onClick.AddListener(OnSnapshot);
        m_StopRecButton.onClick.AddListener(OnStopRec);
        m_AlbumButton.onClick.AddListener(OnAlbum);

        m_VideoModeButton.onValueChanged.AddListener(OnVideoMode);
        m_PhotoModeButton.onValueChanged.AddListener(OnPhotoMode);

        m_pDevice = Main.m_pDevice;

    }

    public override void OnShow()
    {
        base.OnShow();
        DeviceVideoViewRoot.SetActive(true);
        ReConnect();
    }

    public override void OnHide()
    {
        base.OnHide();
        DeviceVideoViewRoot.SetActive(false);

        // Receiving is stopped only when a camera is connected and has a handle; a nonzero result
        // from UVC_StopRecv counts as success.
        if (Main.IsCameraConnect && Main.m_pDevice != IntPtr.Zero)
        {
            if (CamAPI.UVC_StopRecv(Main.m_pDevice) != 0)
            {
                Debug.Log("StopRecv OK ..");
            }
            else
            {
                Debug.Log("StopRecv Error ..");
            }
        }


    }
    public void OnVideoMode(bool isVideo)
    {
        // A false value changes nothing; the buttons follow whichever mode toggle is turned on.
        if (isVideo)
        {
            m_StopRecButton.gameObject.SetActive(false);
            m_StartRecButton.gameObject.SetActive(true);
            m_SnapshotButton.gameObject.SetActive(false);
        }
 
    }

    public void OnPhotoMode(bool isPhoto)
    {
        if (isPhoto)
        {
            m_StopRecButton.gameObject.SetActive(false);
            m_StartRecButton.gameObject.SetActive(false);
            m_SnapshotButton.gameObject.SetActive(true);
        }
    }

    public void OnSnapshot()
    {
        if (!Main.IsCameraConnect) return;

        CamAPI.UVC_SendCmd(Main.m_pDevice, 0xa1);

    }

    public void OnStartRec()
    {
        if (!Main.IsCameraConnect) return;

        CamAPI.UVC_SendCmd(Main.m_pDevice, 0xa2);

        m_StartRecButton.gameObject.SetActive(false);
        m_StopRecButton.gameObject.SetActive(true);
    }

    public void OnStopRec()
    {
        // The buttons are reset before the connection check, so the screen returns to its start
        // state even with no camera.
        m_StartRecButton.gameObject.SetActive(true);
        m_StopRecButton.gameObject.SetActive(false);

        if (!Main.IsCameraConnect) return;
        CamAPI.UVC_SendCmd(Main.m_pDevice, 0xa3);
    }

    public void OnAlbum()
    {
        Main.ToAlbumView(true);
    }

 

    public void ReConnect()
    {
        // Copied again here so the view uses Main's current handle rather than the one from init.
        m_pDevice = Main.m_pDevice;
        if (Main.IsCameraConnect && Main.m_pDevice != IntPtr.Zero)
        {
            if (CamAPI.UVC_StartRecv(Main.m_pDevice, m_DrawCallBackFunc) != 0)
            {
                Debug.Log("StartRecv OK ..");
            }
            else
            {
                Debug.Log("StartRecv Error ..");
            }
        }
    }

}
