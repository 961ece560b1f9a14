using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a photo that is on the phone as a panorama, made by the camera library and kept as
/// Photo/ID/pano.jpg with a small copy, smpano.jpg, for the album.
/// </summary>
public class PhotoView : VideoView
{
    public GameObject PhotoViewRoot;
    public uint PhotoID;

    public Button BackButton;
    public Button SharingButton;

    // The album's thumbnail is the panorama at an eighth of its size.
    private const int smScale = 8;

    public override void OnInit()
    {
        base.OnInit();

        BackButton.onClick.AddListener(OnBackMode);
        SharingButton.onClick.AddListener(OnSharing);
    }

    public override void OnShow()
    {
        base.OnShow();
        PhotoViewRoot.SetActive(true);

        string path = "/storage/emulated/0/DalriVel720/Photo/" + PhotoID.ToString();
        Texture2D photo = new Texture2D(2, 2);
        photo.LoadImage(File.ReadAllBytes(path + ".jpg"));

        byte[] pano = new byte[outWidth * outHeight * 3];
        CamAPI.MapPhoto((int)(Main.CamData[0] * 0.24f), (int)(Main.CamData[1] * 0.24f), (int)(Main.CamData[2] * 0.24f), (int)(Main.CamData[3] * 0.24f),
            photo.width, photo.height, outWidth, outHeight, photo.GetRawTextureData(), pano);
        Destroy(photo);

        int smWidth = outWidth / smScale;
        int smHeight = outHeight / smScale;
        byte[] smPano = new byte[smWidth * smHeight * 3];
        for (int y = 0; y < smHeight; y++)
        {
            for (int x = 0; x < smWidth; x++)
            {
                System.Array.Copy(pano, ((y * smScale) * outWidth + x * smScale) * 3, smPano, (y * smWidth + x) * 3, 3);
            }
        }

        Texture2D panoTexture = new Texture2D(outWidth, outHeight, TextureFormat.RGB24, false);
        panoTexture.LoadRawTextureData(pano);
        panoTexture.Apply();
        Texture2D smTexture = new Texture2D(smWidth, smHeight, TextureFormat.RGB24, false);
        smTexture.LoadRawTextureData(smPano);

        Directory.CreateDirectory(path);
        File.WriteAllBytes(path + "/pano.jpg", panoTexture.EncodeToJPG());
        File.WriteAllBytes(path + "/smpano.jpg", smTexture.EncodeToJPG());
        Destroy(smTexture);

        // The previous photo's panorama is released.
        if (VideoImage.texture != null)
        {
            Destroy(VideoImage.texture);
        }
        VideoImage.texture = panoTexture;
    }

    public override void OnHide()
    {
        base.OnHide();
        PhotoViewRoot.SetActive(false);
    }

    public void OnBackMode()
    {
        Main.ToAlbumView(false);
    }

    /// <summary>
    /// Hands a one-item photo list (Type 1) to the export view with no callback.
    /// </summary>
    public void OnSharing()
    {
        SmallAlbumData data = new SmallAlbumData { ID = PhotoID, IsLocal = true, Type = 1 };
        Main.gMain.m_ExportView.Show(new List<SmallAlbumData> { data }, null);
    }
}
