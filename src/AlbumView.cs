/*
 * Builds the album list by merging the camera's album, read through CamAPI, with the video and
 * photo files already on the phone, then shows one cloned row per entry. Type 0 means video and 1
 * means photo throughout. Init must run first so the template is hidden and the buttons are wired.
 * Show either rebuilds the list or only refreshes the existing rows. Leaving for the camera or web
 * view destroys the rows, so they are rebuilt on the next full show.
 */
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Timers;
using System.Runtime.CompilerServices;

public class AlbumView : MonoBehaviour {
    public GameObject Root;

    public Button m_CameraButton;
    public Button m_WebButton;

    public GameObject Template;

    /// <summary>
    /// Holds the rows built by UpdateAlbum; emptied whenever the rows are destroyed.
    /// </summary>
    public List<AlbumData> m_AlbumDataList = new List<AlbumData>();

    public void Init()
    {
        m_CameraButton.onClick.AddListener(OnCamera);
        m_WebButton.onClick.AddListener(OnWeb);

        m_AlbumDataList.Clear();
        Template.SetActive(false);
    }

    public bool isInit()
    {
        return true;
    }

    /// <summary>
    /// This overload rebuilds the list on every show.
    /// </summary>
    public void Show(bool isShow )
    {
        Show(isShow, true);
    }

    public void Show(bool isShow, bool isUpdate)
    {
        Root.SetActive(isShow );

        if (isShow)
        {
            if (isUpdate)
            {
                UpdateAlbum(); 
            }
            else
            {
               // Without a rebuild, each existing row reruns UpdateData on the data it already
               // holds.
               foreach (AlbumData _AlbumData in m_AlbumDataList)
               {
                    _AlbumData.UpdateData();
               }
            }
        }

    }

    public void OnCamera()
    {
        DestroyAlbumDataList();

        Main.ToDeviceVideoView(); 
    }

    public void OnWeb()
    {
        DestroyAlbumDataList();
        Main.ToWebView(string.Empty);
    }


    private void DestroyAlbumDataList()
    {
        for (int i = 0; i < m_AlbumDataList.Count; i++)
        {
            if (m_AlbumDataList[i].gameObject != null)
            {
                // DestroyImmediate removes the rows at once, so none are left behind when the list
                // is rebuilt within the same frame.
                GameObject.DestroyImmediate(m_AlbumDataList[i].gameObject);
            }
        }
        m_AlbumDataList.Clear();
    }

    /// <summary>
    /// Looks only for the lowercase extension: .mp4 in the Movie folder for type 0, and .jpg in the
    /// Photo folder otherwise.
    /// </summary>
    public bool IsLocalExisting(uint _ID , int Type)
    {
        if (Type == 0)
        {
            return File.Exists("/storage/emulated/0/DalriVel720/Movie/" + _ID.ToString() + ".mp4");
        }
        else
        {
            return File.Exists("/storage/emulated/0/DalriVel720/Photo/" + _ID.ToString() + ".jpg");
        }
    }


    AlbumData CreateAlbumData()
    {
        GameObject go = Instantiate(Template);
        // Assigning the parent keeps the world scale, so the local scale is reset to one
        // afterwards. The clone is activated because the template is inactive.
        go.transform.parent = Template.transform.parent;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        return go.GetComponent<AlbumData>();
    }

    void Update()
    {

        // On Android the back key arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Main.gMain.m_ExitWindow.Show();
        } 

    }

    public void UpdateAlbum()
    {
        DestroyAlbumDataList();

        List<SmallAlbumData> List = new List<SmallAlbumData>();

        // With no device handle, only the phone's files are listed.
        if (Main.m_pDevice != IntPtr.Zero)
        {
            CamAPI.UVC_UpdateAlbum(Main.m_pDevice);

            int VideoCount = CamAPI.UVC_GetAlbumCount(Main.m_pDevice, 0);
            int PhotoCount = CamAPI.UVC_GetAlbumCount(Main.m_pDevice, 1);

            for (int i = 0; i < VideoCount; i++)
            {
                uint _ID = CamAPI.UVC_GetAlbumData(Main.m_pDevice, 0, i);

                SmallAlbumData data = new SmallAlbumData();
                data.ID = _ID;
                data.IsLocal = IsLocalExisting(_ID, 0);
                data.Type = 0;

                List.Add(data);

            }

            for (int i = 0; i < PhotoCount; i++)
            {
                uint _ID = CamAPI.UVC_GetAlbumData(Main.m_pDevice, 1, i);

                SmallAlbumData data = new SmallAlbumData();
                data.ID = _ID;
                data.IsLocal = IsLocalExisting(_ID, 1);
                data.Type = 1;

                List.Add(data);
            }

        }
   
        // A missing or unreadable Movie folder throws here. The error is swallowed, and the
        // entries gathered so far are kept as they are.
        try
        {
        DirectoryInfo dFiles = new DirectoryInfo(@"/storage/emulated/0/DalriVel720/Movie/");
        foreach (FileInfo fi in dFiles.GetFiles())
        {

            uint _id = 0;

            string FileName = fi.Name;
            // Both case forms are removed so the rest can parse as an ID. A name like 12.mp4 gives
            // 12, while names that are not a whole number are skipped.
            FileName = FileName.Replace(".MP4", "");
            FileName = FileName.Replace(".mp4", "");

            bool isParse = uint.TryParse(FileName, out _id);

            if (isParse)
            {

                // The match is by ID and type, and a camera entry is local only if its own
                // lowercase file is there.
                SmallAlbumData data = List.Find(delegate (SmallAlbumData data1) { return data1.ID == _id && data1.Type == 0; });

                if (data != null)
                {
                    data.IsLocal = IsLocalExisting(_id, 0);
             
                }
                else
                {
                    // Files the camera does not list are added only when IsLocalExisting finds the
                    // name with the lowercase extension.
                    if (IsLocalExisting(_id, 0))
                    {
                        data = new SmallAlbumData();
                        data.ID = _id;
                        data.IsLocal = true;
                        data.Type = 0;
                        List.Add(data);
                    }
                }
            }
         }

        }
        catch (System.Exception)
        {

        }

        // Same merge for photos, using type 1.
        try 
        {
        DirectoryInfo dFiles = new DirectoryInfo(@"/storage/emulated/0/DalriVel720/Photo/");
        foreach (FileInfo fi in dFiles.GetFiles())
        {

            uint _id = 0;

            string FileName = fi.Name;
            FileName = FileName.Replace(".JPG", "");
            FileName = FileName.Replace(".jpg", "");

            bool isParse = uint.TryParse(FileName, out _id);

            if (isParse)
            {
   
                SmallAlbumData data = List.Find(delegate (SmallAlbumData data1) { return data1.ID == _id && data1.Type == 1; });

                if (data != null)
                {
                    data.IsLocal = IsLocalExisting(_id, 1);

                  
                }
                else
                {
                    if (IsLocalExisting(_id, 1))
                    {
                        data = new SmallAlbumData();
                        data.ID = _id;
                        data.IsLocal = true;
                        data.Type = 1;
                        List.Add(data);
                    }
                }
            }
  
        }

        }
        catch (System.Exception)
        {

        }
 
        // Sorts by ID in descending order, so IDs 5, 9, 7 come out as 9, 7, 5, with videos and
        // photos mixed.
        List.Sort(delegate (SmallAlbumData x, SmallAlbumData y) {
           return -x.ID.CompareTo(y.ID);
        });

        foreach (SmallAlbumData _SmallAlbumData in List)
        {
            // Rows follow the sorted order because each clone is added under the same parent in
            // turn.
            AlbumData album = CreateAlbumData();

            album.data = _SmallAlbumData;

            album.UpdateData();

            m_AlbumDataList.Add(album);
        }
   
    }  



}
