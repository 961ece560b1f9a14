using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>
/// Shares through the upload server's replacement, started on this machine for each test.
/// </summary>
public class ShareTests : AppTest
{
    const uint ID = 1700000000;
    /// <summary>
    /// Port 0 lets the system pick a free port, read back below for UPLOAD_PORT.
    /// </summary>
    readonly TcpListener m_Server = new TcpListener(IPAddress.Loopback, 0);
    readonly string m_Uploads = Directory.CreateTempSubdirectory().FullName;

    public ShareTests()
    {
        m_Server.Start();
        // Background, so a server still waiting can't keep the test run alive.
        new Thread(() => UploadServer.Serve(m_Server, m_Uploads)) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("UPLOAD_ADDRESS", "127.0.0.1");
        Environment.SetEnvironmentVariable("UPLOAD_PORT", ((IPEndPoint)m_Server.LocalEndpoint).Port.ToString());
    }

    public override void Dispose()
    {
        m_Server.Stop();
        Directory.Delete(m_Uploads, true);
        base.Dispose();
    }

    // The exported file's name in the gallery: the local time of the epoch plus the ID in seconds.
    static string GalleryName(string extension)
    {
        // Local time, so the expected name follows the zone of the machine running the test.
        return Gallery + new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime().AddSeconds(ID).ToString("yyyyMMdd_HHmmss") + extension;
    }

    byte[] PlayVideo(int size)
    {
        byte[] video = new byte[size];
        new Random(3).NextBytes(video);
        Directory.CreateDirectory(Phone + "Movie");
        File.WriteAllBytes(Phone + "Movie/" + ID + ".mp4", video);
        Start(withCamera: false);
        Tap(Row(ID).mButton);
        return video;
    }

    [Fact]
    public void SharedVideoIsExportedUploadedAndItsLinkOpens()
    {
        byte[] video = PlayVideo(300000);
        ExportView export = main.m_ExportView;
        Tap(main.m_FileVideoView.SharingButton);
        Assert.True(Shows(export) && Shows(export.CancelButton));
        Frames(3);
        // The export keeps progress under 50; the upload takes it above.
        Assert.InRange(export.ProgressRateSlider.value, 1, 49);

        FramesUntil(() => Shows(export.OKButton));
        Assert.Equal((100f, "导出完成."), (export.ProgressRateSlider.value, export.ProgressRateText.text));
        Assert.Equal(video, File.ReadAllBytes(GalleryName(".mp4")));
        Assert.Equal(video, File.ReadAllBytes(m_Uploads + "/" + ID + ".mp4"));

        Tap(export.OKButton);
        Assert.False(Shows(export));
        Assert.True(Shows(main.m_WebView));
        Assert.Equal(new Uri(m_Uploads + "/" + ID + ".mp4").AbsoluteUri, main.m_WebView.m_UniWebView.url);
    }

    [Fact]
    public void CancelDuringTheExportClosesTheView()
    {
        PlayVideo(300000);
        Tap(main.m_FileVideoView.SharingButton);
        Frames(2);
        Tap(main.m_ExportView.CancelButton);
        // Frames for work already started to stop; nothing may reach the server.
        Frames(12);
        Assert.False(Shows(main.m_ExportView));
        Assert.Empty(Directory.GetFiles(m_Uploads));
        Tap(main.m_FileVideoView.BackButton);
        Assert.True(Shows(main.m_AlbumView));
    }

    [Fact]
    public void CancelDuringTheUploadClosesTheView()
    {
        // 64 << 20 = 67108864 bytes, so the upload still runs when the cancel comes.
        PlayVideo(64 << 20);
        ExportView export = main.m_ExportView;
        Tap(main.m_FileVideoView.SharingButton);
        FramesUntil(() => export.ProgressRateSlider.value > 50);
        Assert.True(export.ProgressRateSlider.value < 100);
        // Well before the server would end the quiet connection.
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        Tap(export.CancelButton);
        Assert.InRange(clock.ElapsedMilliseconds, 0, 5000);
        Assert.False(Shows(export));
        Tap(main.m_FileVideoView.BackButton);
        Assert.True(Shows(main.m_AlbumView));
    }

    // The open sockets of this process: the server's listener, and the upload's connection while
    // it lasts.
    static int Sockets()
    {
        // Reads Linux's /proc, so it counts only on Linux.
        return Directory.GetFiles("/proc/self/fd").Count(fd => new FileInfo(fd).LinkTarget?.StartsWith("socket:") == true);
    }

    void ShowPhoto()
    {
        Directory.CreateDirectory(Phone + "Photo");
        File.WriteAllBytes(Phone + "Photo/" + ID + ".jpg", Jpeg(640, 320));
        Start(withCamera: false);
        Tap(Row(ID).mButton);
    }

    [Fact]
    public void PhotoShowsAsAPanoramaAndTheAlbumThenShowsItsThumbnail()
    {
        ShowPhoto();
        UnityEngine.Texture2D pano = new UnityEngine.Texture2D(2, 2), small = new UnityEngine.Texture2D(2, 2);
        Assert.True(pano.LoadImage(File.ReadAllBytes(Phone + "Photo/" + ID + "/pano.jpg")));
        Assert.True(small.LoadImage(File.ReadAllBytes(Phone + "Photo/" + ID + "/smpano.jpg")));
        // A 640x320 JPG becomes a 1920x960 panorama and a 240x120 small copy, an eighth each way.
        Assert.Equal((1920, 960, 240, 120), (pano.width, pano.height, small.width, small.height));
        Assert.Equal((1920, 960), (main.m_PhotoView.VideoImage.texture.width, main.m_PhotoView.VideoImage.texture.height));
        // The thumbnail appears only once the photo view is left.
        Assert.Null(Row(ID).Image.texture);

        Tap(main.m_PhotoView.BackButton);
        Assert.True(Shows(main.m_AlbumView) && !Shows(main.m_PhotoView));
        UnityEngine.Texture thumbnail = Row(ID).Image.texture;
        Assert.Equal(240, thumbnail.width);
        Tap(main.m_AlbumView.m_CameraButton);
        // == rather than Assert.Null: a destroyed Unity object equals null only through its
        // overloaded operator, so this shows leaving the album destroyed the thumbnail.
        Assert.True(thumbnail == null);
    }

    [Fact]
    public void SharedPhotoIsCopiedToTheGalleryUploadedAndItsLinkOpens()
    {
        ShowPhoto();
        int sockets = Sockets();
        Tap(main.m_PhotoView.SharingButton);
        FramesUntil(() => Shows(main.m_ExportView.OKButton));
        // Waits for the upload's connection to close, back to the count taken before sharing.
        FramesUntil(() => Sockets() == sockets);
        byte[] pano = File.ReadAllBytes(Phone + "Photo/" + ID + "/pano.jpg");
        Assert.Equal(pano, File.ReadAllBytes(GalleryName(".jpg")));
        Assert.Equal(pano, File.ReadAllBytes(m_Uploads + "/" + ID + ".jpg"));
        Tap(main.m_ExportView.OKButton);
        Assert.Equal(new Uri(m_Uploads + "/" + ID + ".jpg").AbsoluteUri, main.m_WebView.m_UniWebView.url);
    }
}
