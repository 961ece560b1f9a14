/*
 * Runs a modal export dialog that works through a list of album items one at a time. A video item
 * (Type 0) first runs a native export task into the camera folder and then uploads the exported
 * file. Any other type is copied there directly and uploaded from its source. Update polls the
 * active stage each frame, checking the upload before the native task. It maps progress onto the
 * slider and starts the next item when an upload stops. Init must wire the buttons first, and the
 * callback gets false after the last item and true on cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExportView : MonoBehaviour
{
    public delegate void ExportEndCallBackFunc(bool isCancel);

    public Button CancelButton;
    public Button OKButton;
    public Slider ProgressRateSlider;
    public Text ProgressRateText;

    public Text FileName;

    /// <summary>
    /// Items to export. m_CurrentIndex points at the one in progress and is only read while a task
    /// or upload is active, which only StartExport begins for an item of this list.
    /// </summary>
    private List<SmallAlbumData> m_List;
    private ExportEndCallBackFunc m_Callback;
    private int m_CurrentIndex;

    /// <summary>
    /// Non-null while the upload stage of the current item runs.
    /// </summary>
    private CUploadFile m_UploadFile = null;
    /// <summary>
    /// Native export task handle; Zero means no export task is running.
    /// </summary>
    private System.UIntPtr m_CurrentPtr = System.UIntPtr.Zero;
    /// <summary>
    /// Value returned by the most recent finished upload; OnOK navigates to it when it is not
    /// empty.
    /// </summary>
    private string m_GoURL = string.Empty;

    /// <summary>
    /// Shows the dialog already in its finished state with only OK visible. The list is empty and
    /// no callback is set, so Update has nothing to poll.
    /// </summary>
    public void ShowPhoto()
    {
        m_List = new List<SmallAlbumData>();
        m_CurrentIndex = 0;
        m_Callback = null;

        this.gameObject.SetActive(true);

        OKButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(false);
        this.ProgressRateSlider.value = 100.0f;
        this.ProgressRateText.text = "导出完成";
    }

    /// <summary>
    /// Starts a run from the first item of _list. With an empty list the dialog stays open showing
    /// only Cancel and nothing is exported.
    /// </summary>
    public void Show(List<SmallAlbumData> _list, ExportEndCallBackFunc _Callback)
    {
        Debug.Log("ExportView.Show");
        m_GoURL = string.Empty;
        m_List = _list;
        m_CurrentIndex = 0;
        m_Callback = _Callback;

        this.gameObject.SetActive(true);

        OKButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(true);
        if (m_List.Count > 0)
        {
            StartExport(m_List[m_CurrentIndex]);
        }
    }


    public void Show(bool isShow)
    {
       

    }

    /// <summary>
    /// Wires the buttons, so it must run once before the dialog is used; each further call adds the
    /// handlers again.
    /// </summary>
    public void Init()
    {
         CancelButton.onClick.AddListener(OnCancel);
         OKButton.onClick.AddListener(OnOK);
        OKButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(true);

        m_GoURL = string.Empty;
    }

    public void Update()
    {
        if (m_UploadFile != null)
        {
            SmallAlbumData data = m_List[m_CurrentIndex];

            // The upload fills the upper part of the bar. A video starts at 50 because its export
            // stage already covered 0 to 50, while a photo starts at 5. A rate of 500000 adds 25,
            // giving 75% for a video and 30% for a photo.
            float baseRate = 50.0f;
            if (data.Type == 1)
            {
                baseRate = 5.0f;
            }
            int uploadRate = m_UploadFile.GetRate();

            this.ProgressRateSlider.value = (uploadRate / 1000000.0f) * 50.0f + baseRate;
            this.ProgressRateText.text = ((uploadRate / 1000000.0f) * 50.0f + baseRate).ToString("f2") + "%";
            if (m_UploadFile.IsStop())
            {
                // Kept for OnOK, which later opens it in the web view.
                m_GoURL = m_UploadFile.GetValue();

                m_UploadFile = null;
                // After the last item, reset the run, show OK and report success with false.
                if (m_CurrentIndex >= m_List.Count - 1)
                {
                    m_List.Clear();
                    m_CurrentIndex = 0;

                    OKButton.gameObject.SetActive(true);
                    CancelButton.gameObject.SetActive(false);
                    this.ProgressRateSlider.value = 100.0f;
                    this.ProgressRateText.text = "导出完成.";
                    if (m_Callback != null)
                    {
                        m_Callback(false);
                    }
                }
                else
                {
                    // Otherwise advance and start the next item, which sets m_CurrentPtr or
                    // m_UploadFile so polling continues on the next frame.
                    m_CurrentIndex = m_CurrentIndex + 1;
                    StartExport(m_List[m_CurrentIndex]);
                }
            }
        }
        else
        {
            // 视频
            if (m_CurrentPtr != System.UIntPtr.Zero)
            {
                int rate = CamAPI.GetExportTaskProgressRate(m_CurrentPtr);

                // The export stage alone fills 0 to 50: a rate of 1000000 shows 50.00%.
                this.ProgressRateSlider.value = (rate / 1000000.0f) * 50.0f;
                this.ProgressRateText.text = ((rate / 1000000.0f) * 50.0f).ToString("f2") + "%";
                // When the task state is anything other than 2, the task is destroyed. The
                // exported file, named from the item's time as in StartExport, then goes to a new
                // upload with flag 0.
                if (CamAPI.GetExportTaskState(m_CurrentPtr) !=2)
                {
                    SmallAlbumData data = m_List[m_CurrentIndex];
                    System.DateTime fileTime = AlbumData.ConvertIntDateTime(data.ID);
                    string desFileName = "/storage/emulated/0/DCIM/Camera/" + fileTime.ToString("yyyyMMdd_HHmmss") + ".mp4";
                    CamAPI.DestroyExportTask(m_CurrentPtr);
                    m_CurrentPtr = System.UIntPtr.Zero;
                    m_UploadFile = new CUploadFile();
                    m_UploadFile.Start(desFileName, data.ID, 0);
                }

            }
        }
    }

    private void StartExport(SmallAlbumData _SmallAlbumData)
    {
        Debug.Log("StartExport : "+ _SmallAlbumData.ID.ToString());
        // The item ID is turned into a time that names the output file as yyyyMMdd_HHmmss, so the
        // same item always maps to the same file name.
        System.DateTime fileTime = AlbumData.ConvertIntDateTime(_SmallAlbumData.ID);
        if (_SmallAlbumData.Type == 0)
        {
            string desFileName = "/storage/emulated/0/DCIM/Camera/" + fileTime.ToString("yyyyMMdd_HHmmss") + ".mp4";

            // Created before the native task writes here.
            System.IO.Directory.CreateDirectory("/storage/emulated/0/DCIM/Camera/");
            Debug.Log("StartExport : " + desFileName);
            FileName.text = fileTime.ToString() + ".mp4";
            // The four Main.CamData values are each scaled by 0.24 and truncated to int, then
            // passed to the native task with the item ID and VideoView.outWidth.
            m_CurrentPtr = CamAPI.CreateExportTask( (int)(Main.CamData[0]* 0.24f), (int)(Main.CamData[1] * 0.24f), (int)(Main.CamData[2] * 0.24f), (int)(Main.CamData[3] * 0.24f), _SmallAlbumData.ID, VideoView.outWidth, desFileName);
        }
        else
        {
            // Any non-zero Type is handled as a photo. Its stored image is copied into the camera
            // folder, overwriting an existing file, and the upload reads from the source path with
            // flag 1.
            string srcFileName = "/storage/emulated/0/DalriVel720/Photo/" + _SmallAlbumData.ID.ToString() + "//pano.jpg";
            string desFileName = "/storage/emulated/0/DCIM/Camera/" + fileTime.ToString("yyyyMMdd_HHmmss") + ".jpg";
            System.IO.Directory.CreateDirectory("/storage/emulated/0/DCIM/Camera/");
            System.IO.File.Copy(srcFileName, desFileName, true);

            m_CurrentPtr = System.UIntPtr.Zero;
            m_UploadFile = new CUploadFile();
            m_UploadFile.Start(srcFileName, _SmallAlbumData.ID, 1);
        }
       
    }

    /// <summary>
    /// Ends any running stage and hides the dialog. Unlike OnCancel it calls no callback, and if a
    /// finished upload returned a value it navigates there.
    /// </summary>
    void OnOK()
    {
        if (m_CurrentPtr != System.UIntPtr.Zero)
        {
            CamAPI.DestroyExportTask(m_CurrentPtr);
            m_CurrentPtr = System.UIntPtr.Zero;
            m_List.Clear();
            m_CurrentIndex = 0;
        }

        if (m_UploadFile != null)
        {
            m_UploadFile.Stop();
            m_UploadFile = null;
        }

        if (m_GoURL != string.Empty)
        {
            Main.ToWebView(m_GoURL);
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the export task or the upload that is running, hides the view and reports a cancel.
    /// </summary>
    void OnCancel()
    {
        if (m_CurrentPtr != System.UIntPtr.Zero)
        {
            CamAPI.DestroyExportTask(m_CurrentPtr);
            m_CurrentPtr = System.UIntPtr.Zero;
        }
        if (m_UploadFile != null)
        {
             m_UploadFile.Stop();
             m_UploadFile = null;
                
        }
        m_List.Clear();
        m_CurrentIndex = 0;

        this.gameObject.SetActive(false);

        // The callback runs after the dialog is hidden, with true to mark the run as cancelled.
        if (m_Callback != null)
        {
            m_Callback(true);
        }

    }
}
