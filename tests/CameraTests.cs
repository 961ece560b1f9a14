using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraTests : AppTest
{
    [Fact]
    public void LiveViewDrawsTheCameraOnTheSphereUntilItIsLeft()
    {
        Start(withCamera: true);
        DeviceVideoView view = main.m_DeviceVideoView;
        Tap(main.m_AlbumView.m_CameraButton);
        Frames(2);

        // The V plane is half the Y plane each way: 1920x720 gives 960x360.
        Assert.Equal((1920, 720, 960, 360), (view.YUVData.Y.width, view.YUVData.Y.height, view.YUVData.V.width, view.YUVData.V.height));
        // Index count: 8 faces of 64 × 64 = 4096 triangles, 3 indices each, 98304 in all.
        Assert.Equal(8 * 64 * 64 * 3, view.Sphere.GetComponent<MeshFilter>().mesh.triangles.Length);
        Material material = view.Sphere.GetComponent<MeshRenderer>().material;
        Assert.Same(view.YUVData.Y, material.GetTexture("_Y"));
        Assert.Same(VideoView.m_MapTexture[2], material.GetTexture("_A"));
        Assert.Equal(main.EffectColor, material.GetVector("_EFF_COLOR"));
        // GetRawTextureData returns a copy, so this keeps the frame as it was while the next one
        // arrives.
        byte[] frame = view.YUVData.Y.GetRawTextureData();
        Frames(1);
        Assert.NotEqual(frame, view.YUVData.Y.GetRawTextureData());

        Tap(view.m_AlbumButton);
        // Leaving for the album stops the feed and hides the sphere.
        Assert.Contains("stop receiving", Log.ToString());
        Assert.False(view.Sphere.activeSelf);
    }

    [Fact]
    public void ModeTogglesSwapTheButtonsAndCommandsReachTheCamera()
    {
        Start(withCamera: true);
        DeviceVideoView view = main.m_DeviceVideoView;
        Tap(main.m_AlbumView.m_CameraButton);

        Tap(view.m_StartRecButton);
        Assert.Contains("command 0xa2, recording", Log.ToString());
        // Recording swaps Start for Stop; stopping swaps them back.
        Assert.True(Shows(view.m_StopRecButton) && !Shows(view.m_StartRecButton));
        Tap(view.m_StopRecButton);
        Assert.Contains("command 0xa3", Log.ToString());
        Assert.True(Shows(view.m_StartRecButton) && !Shows(view.m_StopRecButton));

        // The toggle is set inside a frame as Host taps do; its listener turns video mode off.
        PlayerLoop.RunFrame(() => view.m_PhotoModeButton.isOn = true);
        Assert.True(Shows(view.m_SnapshotButton) && !Shows(view.m_StartRecButton));
        Tap(view.m_SnapshotButton);
        Assert.Contains("command 0xa1", Log.ToString());
        PlayerLoop.RunFrame(() => view.m_VideoModeButton.isOn = true);
        Assert.True(Shows(view.m_StartRecButton) && !Shows(view.m_SnapshotButton));
    }

    [Fact]
    public void WithNoCameraNothingIsSent()
    {
        Start(withCamera: false);
        Tap(main.m_AlbumView.m_CameraButton);
        Tap(main.m_DeviceVideoView.m_StartRecButton);
        Tap(main.m_DeviceVideoView.m_StopRecButton);
        // Without a camera no camera call is logged and the textures are never made.
        Assert.DoesNotContain("SCamera", Log.ToString());
        Assert.Null(main.m_DeviceVideoView.YUVData.Y);
    }

    [Fact]
    public void AlbumMergesCameraAndPhoneNewestFirst()
    {
        // IDs are the seconds in the file names; notes.mp4, clip.mp4 and the upper-case .MP4 get
        // no row.
        File.WriteAllBytes(CameraFolder + "/1700000000.mp4", new byte[16]);
        File.WriteAllBytes(CameraFolder + "/1700000100.jpg", new byte[16]);
        File.WriteAllBytes(CameraFolder + "/1700000200.mp4", new byte[16]);
        File.WriteAllBytes(CameraFolder + "/notes.mp4", new byte[16]);
        Directory.CreateDirectory(Phone + "Movie");
        Directory.CreateDirectory(Phone + "Photo");
        // 1700000200 is on both and shows once, as already on the phone, so with no Download
        // button.
        File.WriteAllBytes(Phone + "Movie/1700000200.mp4", new byte[16]);
        File.WriteAllBytes(Phone + "Movie/1700000300.mp4", new byte[16]);
        File.WriteAllBytes(Phone + "Movie/1700000400.MP4", new byte[16]);
        File.WriteAllBytes(Phone + "Movie/clip.mp4", new byte[16]);
        File.WriteAllBytes(Phone + "Photo/1700000500.jpg", new byte[16]);
        Start(withCamera: true);

        var rows = main.m_AlbumView.m_AlbumDataList.Select(row => (row.data.ID, row.TypeText.text, Shows(row.mDownloadButton))).ToArray();
        Assert.Equal(new[] {
            (1700000500u, "Photo", false),
            (1700000300u, "Video", false),
            (1700000200u, "Video", false),
            (1700000100u, "Photo", true),
            (1700000000u, "Video", true),
        }, rows);
        Assert.Equal("This file needs to be downloaded to the phone to play.", Row(1700000000).mDownloadDESText.text);
        // The date is the local time of the epoch, plus the ID in seconds.
        Assert.Equal(new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).ToLocalTime().AddSeconds(1700000000).ToString(), Row(1700000000).NameText.text);
    }

    [Fact]
    public void DownloadedItemOpensFromItsRow()
    {
        File.WriteAllBytes(CameraFolder + "/1700000000.mp4", new byte[] { 1, 2, 3, 4 });
        Start(withCamera: true);
        AlbumData row = Row(1700000000);
        Tap(row.mButton);
        // A row still only on the camera doesn't open; the album stays.
        Assert.True(Shows(main.m_AlbumView));

        Tap(row.mDownloadButton);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(Phone + "Movie/1700000000.mp4"));
        Assert.False(Shows(row.mDownloadButton) || Shows(row.mDownloadDESText));
        Tap(row.mButton);
        Assert.True(Shows(main.m_FileVideoView));
        Assert.Equal(1700000000u, main.m_FileVideoView.VideoID);
    }

    [Fact]
    public void PlayerPlaysPausesGoesBackAndDeletes()
    {
        Directory.CreateDirectory(Phone + "Movie");
        byte[] video = new byte[40000];
        new System.Random(2).NextBytes(video);
        File.WriteAllBytes(Phone + "Movie/1700000000.mp4", video);
        File.WriteAllBytes(Phone + "Movie/1700000100.mp4", video);
        Start(withCamera: false);
        FileVideoView view = main.m_FileVideoView;
        Tap(Row(1700000000).mButton);
        Frames(2);
        Assert.Equal(1920, view.YUVData.Y.width);
        Assert.Contains(PlayerLoop.AudioOut, sample => sample != 0);

        Tap(view.PauseButton);
        byte[] frame = view.YUVData.Y.GetRawTextureData();
        Frames(2);
        Assert.Equal(frame, view.YUVData.Y.GetRawTextureData());
        // While paused the frame holds still and the sound is silent.
        Assert.All(PlayerLoop.AudioOut, sample => Assert.Equal(0, sample));
        Assert.True(Shows(view.PlayButton));
        Tap(view.PlayButton);
        Assert.NotEqual(frame, view.YUVData.Y.GetRawTextureData());

        AlbumData[] rows = main.m_AlbumView.m_AlbumDataList.ToArray();
        Tap(view.BackButton);
        // Back keeps the same row objects rather than building the list again.
        Assert.Equal(rows, main.m_AlbumView.m_AlbumDataList);

        Tap(Row(1700000000).mButton);
        Tap(view.DeleteButton);
        Assert.False(File.Exists(Phone + "Movie/1700000000.mp4"));
        Assert.True(Shows(main.m_AlbumView));
        Assert.Equal(1700000100u, Assert.Single(main.m_AlbumView.m_AlbumDataList).data.ID);
    }

    [Fact]
    public void SphereIsClosedAtItsRadiusWindsOutwardsAndMapsByLongitudeAndLatitude()
    {
        Mesh mesh = OctahedronSphereCreator.Create(2, 18);
        // Every vertex lies at radius 18, to 3 decimals.
        Assert.All(mesh.vertices, v => Assert.Equal(18f, v.magnitude, 3));
        for (int t = 0; t < mesh.triangles.Length; t += 3)
        {
            Vector3 a = mesh.vertices[mesh.triangles[t]], b = mesh.vertices[mesh.triangles[t + 1]], c = mesh.vertices[mesh.triangles[t + 2]];
            Vector3 u = b - a, w = c - a;
            // Cross product u × w; a positive dot with the centre means the triangle faces away
            // from the middle.
            Vector3 normal = new Vector3(u.y * w.z - u.z * w.y, u.z * w.x - u.x * w.z, u.x * w.y - u.y * w.x);
            Vector3 centre = a + b + c;
            Assert.True(normal.x * centre.x + normal.y * centre.y + normal.z * centre.z > 0);
            float[] us = { mesh.uv[mesh.triangles[t]].x, mesh.uv[mesh.triangles[t + 1]].x, mesh.uv[mesh.triangles[t + 2]].x };
            // No triangle spans half the u range, so none wraps across the seam.
            Assert.True(us.Max() - us.Min() < 0.5f);
        }
        // The first vertex sits at v = 1, the equator point on +x at v = 0.5.
        Assert.Equal(1f, mesh.uv[0].y);
        Assert.Equal(0.5f, mesh.uv[mesh.vertices.ToList().FindIndex(v => v.y == 0 && v.x == 18)].y);
    }
}
