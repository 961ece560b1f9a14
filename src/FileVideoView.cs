/*
 * Plays a stored movie, chosen by VideoID, through the native UVC file API on top of the VideoView
 * base class, with play, pause, share, delete and back controls. OnShow opens the file and hands
 * the handle to the base through m_pDevice. OnHide and OnDelete close it and zero both handles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FileVideoView : VideoView
{
    public GameObject FileVideoViewRoot;
    public uint VideoID;
    public Texture2D m_SSTexture;
    /// <summary>
    /// Native file handle; IntPtr.Zero when no file is open.
    /// </summary>
    IntPtr m_UVCFile;

    public Button BackButton;
    public Button SharingButton;
    public Button PlayButton;
    public Button PauseButton;
    public Button DeleteButton;

    public override void OnInit()
    {
        base.OnInit();

        BackButton.onClick.AddListener(OnBackMode);
        SharingButton.onClick.AddListener(OnSharing);

        PlayButton.onClick.AddListener(OnPlay);
        PauseButton.onClick.AddListener(OnPause);
        DeleteButton.onClick.AddListener(OnDelete);
    }

    public override void OnShow()
    {
        base.OnShow();

        string fileName = "/storage/emulated/0/DalriVel720/Movie/" + VideoID.ToString() + ".mp4";

        // Frames and audio are routed to the base class callbacks m_DrawCallBackFunc and
        // m_AudioCallbackFunc.
        m_UVCFile = CamAPI.UVC_OpenFile(fileName, m_DrawCallBackFunc, m_AudioCallbackFunc);

        m_pDevice = m_UVCFile;
        FileVideoViewRoot.SetActive(true);

        PlayButton.gameObject.SetActive(false);
        // Playback counts as running right after opening, so Pause is the visible control.
        PauseButton.gameObject.SetActive(true);
    }
    public void OnPlay()
    {
        CamAPI.UVC_Play(m_UVCFile);
        PlayButton.gameObject.SetActive(false);
        PauseButton.gameObject.SetActive(true);
    }
    public void OnPause()
    {
        CamAPI.UVC_Pause(m_UVCFile);
        PlayButton.gameObject.SetActive(true);
        PauseButton.gameObject.SetActive(false);
    }

    public void OnSharing()
    {
        // Pauses first, then sends a one-item video list (Type 0) to the export dialog with no
        // callback.
        OnPause();

        List<SmallAlbumData> list = new List<SmallAlbumData>();
        SmallAlbumData data = new SmallAlbumData();
        data.IsLocal = true;
        data.ID = VideoID;
        data.Type = 0;
        list.Add(data);

        Main.gMain.m_ExportView.Show(list, null);
    }

    public override void OnHide()
    {
        base.OnHide();

        if (m_UVCFile != IntPtr.Zero)
        {
            CamAPI.UVC_CloseFile(m_UVCFile);
            m_UVCFile = IntPtr.Zero;
            m_pDevice = IntPtr.Zero;
        }

        FileVideoViewRoot.SetActive(false);
    }

    public void OnBackMode()
    {
        Main.ToAlbumView(false);

    }

    /// <summary>
    /// Zeroes the handles after closing so a later OnHide skips a second close. It then deletes the
    /// item through the main device and returns to the album with true.
    /// </summary>
    public void OnDelete()
    {
        CamAPI.UVC_CloseFile(m_UVCFile);
        m_UVCFile = IntPtr.Zero;
        m_pDevice = IntPtr.Zero;

        CamAPI.UVC_DeleteFile(Main.m_pDevice, 0, VideoID);

        Main.ToAlbumView(true);
    }
}
