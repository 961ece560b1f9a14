using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The app's state is the engine's and the phone's, one of each.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the app on the example's scene, with an empty phone and a camera folder of its
/// own; what the camera library and the app log is kept in Log.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected const string Phone = "/storage/emulated/0/DalriVel720/";
    protected const string Gallery = "/storage/emulated/0/DCIM/Camera/";
    protected readonly string CameraFolder = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter Log = new StringWriter();
    protected Main main;

    protected AppTest()
    {
        foreach (string folder in new[] { Phone, Gallery })
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
        Console.SetOut(Log);
    }

    public virtual void Dispose()
    {
        Directory.Delete(CameraFolder, true);
    }

    protected void Start(bool withCamera)
    {
        main = Scene.Load(withCamera ? CameraFolder : null);
        PlayerLoop.RunFrame();
    }

    protected static void Tap(Button button)
    {
        PlayerLoop.RunFrame(button.onClick.Invoke);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Runs frames until the condition holds, ten seconds at most.
    /// </summary>
    protected static void FramesUntil(Func<bool> condition)
    {
        for (int i = 0; i < 600 && !condition(); i++) PlayerLoop.RunFrame();
        Assert.True(condition());
    }

    protected AlbumData Row(uint id)
    {
        return main.m_AlbumView.m_AlbumDataList.Find(row => row.data.ID == id);
    }

    protected static bool Shows(Component c)
    {
        return c.gameObject.activeInHierarchy;
    }

    protected static byte[] Jpeg(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        byte[] pixels = new byte[width * height * 3];
        new Random(1).NextBytes(pixels);
        texture.LoadRawTextureData(pixels);
        return texture.EncodeToJPG();
    }
}
