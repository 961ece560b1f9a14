/*
 * Shows one album row: a date built from the entry's ID, a Video or Photo label, a cached
 * thumbnail read from the phone's storage, and a download prompt for entries not yet on the phone.
 * The owner sets data and then calls UpdateData. The click handlers read the same data: local
 * entries open a viewer, and the rest are handed to Main for download.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;

public class AlbumData : MonoBehaviour
{
    public Text NameText;
    public Text TypeText;

    public RawImage Image;

    public Button mButton;
    public Button mDownloadButton;
    public Text mDownloadDESText;

    /// <summary>
    /// Set by AlbumView before UpdateData. UpdateData and OnClickDownloadButton read it without a
    /// null check.
    /// </summary>
    public SmallAlbumData data { get; set; }

    private Texture2D mSmTexture = null;

    public void Start()
    {
        mButton.onClick.AddListener(OnClick);
      
        mDownloadButton.onClick.AddListener(OnClickDownloadButton);
    }

    // The loaded thumbnail goes with its row when the album is rebuilt.
    void OnDestroy()
    {
        if (mSmTexture != null)
        {
            Destroy(mSmTexture);
        }
    }
   
    /// <summary>
    /// Treats d as seconds after midnight 1970-01-01, with that base first shifted into local time;
    /// for example d = 3600 gives one hour after that base.
    /// </summary>
    public static DateTime ConvertIntDateTime(uint d)
    {
        return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(d);

    }

    public void UpdateData()
    {
        NameText.text = ConvertIntDateTime(data.ID).ToString();

        if (data.Type == 0)
        {
            TypeText.text = "Video";
        }
        else
        {
            TypeText.text = "Photo";
        }

        // The per-ID folder is created even when no thumbnail exists yet.
        if (!Directory.Exists("/storage/emulated/0/DalriVel720/Photo/" + data.ID.ToString()))
        {
            Directory.CreateDirectory("/storage/emulated/0/DalriVel720/Photo/" + data.ID.ToString());
        }

        string path = @"/storage/emulated/0/DalriVel720/Photo/" + data.ID.ToString() + @"//smpano.jpg";

        // The thumbnail is read from disk at most once per row; later calls reuse the cached
        // texture.
        if (mSmTexture == null)
        {
            if (File.Exists(path))
            {
                byte[] fileData = File.ReadAllBytes(path);
                // The 2x2 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(fileData);
                mSmTexture = tex;
            }
        }            

        if (mSmTexture != null)
        {
            Image.texture = mSmTexture;
        }


        if (data.IsLocal == false)
        {
            mDownloadDESText.gameObject.SetActive(true);
            mDownloadDESText.text = "This file needs to be downloaded to the phone to play.";
            mDownloadButton.gameObject.SetActive(true);
        }
        else
        {
            mDownloadDESText.gameObject.SetActive(false);
            mDownloadButton.gameObject.SetActive(false);
        }
    }
    public void OnClick()
    {
        if (data != null)
        {
            // Entries not on the phone open nothing; the download button handles them.
            if (data.IsLocal == false)
            {
                return;
            }
           
            if (data.Type == 0)
            {
                Main.ToFileVideoView(data.ID);
            }
            else
            {
                Main.ToPhotoView(data.ID);
            }
        }
    }

    public void OnClickDownloadButton()
    {
        if (data.IsLocal == false)
        {
            mDownloadDESText.gameObject.SetActive(true);
            mDownloadDESText.text = "downloading...";
            mDownloadButton.gameObject.SetActive(false);
            Main.gMain.DownloadFile(data.Type, data.ID);
            mDownloadDESText.gameObject.SetActive(false);
            mDownloadButton.gameObject.SetActive(false);
        }
        else
        {
            mDownloadDESText.gameObject.SetActive(false);
            mDownloadButton.gameObject.SetActive(false);
        }
    }

}
