using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component that the engine starts. It creates nothing itself: it sets up the views that the
/// scene holds, connects the camera and switches between the views.
/// </summary>
public class Main : MonoBehaviour
{
    public static Main gMain;

    /// <summary>
    /// The camera's handle; IntPtr.Zero while no camera is connected.
    /// </summary>
    public static IntPtr m_pDevice = IntPtr.Zero;
    public static bool IsCameraConnect { get { return m_pDevice != IntPtr.Zero; } }

    /// <summary>
    /// The camera's device as the platform names it (on the phone the USB layer); null while none
    /// is plugged.
    /// </summary>
    public static string DeviceName;

    /// <summary>
    /// Calibration: the centres of the camera's two lenses (x0, y0, x1, y1) in the camera's units;
    /// scaled by 0.24 they fall within its 1920x720 frame.
    /// </summary>
    public static readonly float[] CamData = { 2000.0f, 1500.0f, 6000.0f, 1500.0f };

    public AlbumView m_AlbumView;
    public DeviceVideoView m_DeviceVideoView;
    public FileVideoView m_FileVideoView;
    public PhotoView m_PhotoView;
    public WebView m_WebView;
    public ExportView m_ExportView;
    public ExitWindow m_ExitWindow;
    public FreeCamera FreeCamera;

    public bool isUseGyro = false;
    public Vector4 EffectColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

    // Kept in a field so the garbage collector does not free it while the camera library holds it.
    private CamAPI.Unity3DLogCallBackFunc m_LogCallBackFunc;
    private Queue<short> m_AudioQueue = new Queue<short>();

    void Awake()
    {
        gMain = this;
    }

    void Start()
    {
        Input.gyro.enabled = true;

        m_LogCallBackFunc = new CamAPI.Unity3DLogCallBackFunc(OnCameraLog);
        m_pDevice = CamAPI.UVC_Connect(0, 0, 0, DeviceName, m_LogCallBackFunc);

        m_AlbumView.Init();
        m_DeviceVideoView.Init();
        m_FileVideoView.Init();
        m_PhotoView.Init();
        m_WebView.Init();
        m_ExportView.Init();
        m_ExitWindow.Init();

        FreeCamera.ToAsteroidView();
        ToAlbumView(true);
    }

    void Update()
    {
        if (isUseGyro)
        {
            // The phone's attitude is right-handed; the engine's space is left-handed with y up.
            Quaternion q = Input.gyro.attitude;
            FreeCamera.transform.rotation = Quaternion.Euler(90, 0, 0) * new Quaternion(q.x, q.y, -q.z, -q.w);
        }
    }

    void OnCameraLog(int l, string Str)
    {
        Debug.Log("SCamera : " + Str);
    }

    private void HideViews()
    {
        m_AlbumView.Show(false);
        m_DeviceVideoView.Show(false);
        m_FileVideoView.Show(false);
        m_PhotoView.Show(false);
        m_WebView.Show(false);
    }

    public static void ToAlbumView(bool isUpdate)
    {
        gMain.HideViews();
        gMain.m_AlbumView.Show(true, isUpdate);
    }

    public static void ToDeviceVideoView()
    {
        gMain.HideViews();
        gMain.m_DeviceVideoView.Show(true);
    }

    public static void ToFileVideoView(uint ID)
    {
        gMain.m_FileVideoView.VideoID = ID;
        gMain.HideViews();
        gMain.m_FileVideoView.Show(true);
    }

    public static void ToPhotoView(uint ID)
    {
        gMain.m_PhotoView.PhotoID = ID;
        gMain.HideViews();
        gMain.m_PhotoView.Show(true);
    }

    public static void ToWebView(string URL)
    {
        gMain.HideViews();
        gMain.m_WebView.Show(true, URL);
    }

    /// <summary>
    /// The rows are kept: the row whose button called this goes on using its own fields, so the
    /// downloaded item is only marked as on the phone.
    /// </summary>
    public void DownloadFile(int Type, uint ID)
    {
        if (CamAPI.UVC_DownloadFile(m_pDevice, Type, ID))
        {
            foreach (AlbumData album in m_AlbumView.m_AlbumDataList)
            {
                if (album.data.ID == ID && album.data.Type == Type)
                {
                    album.data.IsLocal = true;
                }
            }
        }
    }

    /// <summary>
    /// Queues the file player's sound, 16-bit PCM.
    /// </summary>
    public void AddAudioData(byte[] data)
    {
        lock (m_AudioQueue)
        {
            for (int i = 0; i + 1 < data.Length; i += 2)
            {
                m_AudioQueue.Enqueue(BitConverter.ToInt16(data, i));
            }
        }
    }

    /// <summary>
    /// The engine's audio callback: plays what is queued, silence when nothing is.
    /// </summary>
    void OnAudioFilterRead(float[] data, int channels)
    {
        lock (m_AudioQueue)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = m_AudioQueue.Count > 0 ? m_AudioQueue.Dequeue() / 32768.0f : 0.0f;
            }
        }
    }
}
