/*
 * Builds in code the object tree that Main expects, wiring each view's fields to new child
 * objects. Load resets PlayerLoop's scene, makes the phone folders the views read and write,
 * stores the camera's device path for Main.Start, then creates Main, a Canvas holding every view,
 * and the camera object. Object makes a named child under a parent, Add puts a component on such a
 * child, and Video adds the parts the three video views share. Whatever is made inactive here
 * stays out of Host.Screen's listing until a view turns it on.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene that the engine loads on the phone, built in code: Main, each view on its own object
/// with every control that its fields name, and the camera.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Replaces the scene with a new one whose Main starts on the next frame. deviceName is the
    /// camera's device path, null with no camera plugged.
    /// </summary>
    public static Main Load(string deviceName)
    {
        PlayerLoop.NewScene();
        // The three folders the app reads and writes on the phone; CreateDirectory leaves a folder
        // that already exists as it is.
        Directory.CreateDirectory("/storage/emulated/0/DCIM/Camera");
        Directory.CreateDirectory("/storage/emulated/0/DalriVel720/Movie");
        Directory.CreateDirectory("/storage/emulated/0/DalriVel720/Photo");
        // Set before Main exists because Main.Start reads it when it connects the camera; null
        // means no camera.
        Main.DeviceName = deviceName;

        // Main's Start uses every view field filled below, calling Init on each, so each must be
        // set before its first frame.
        Main main = new GameObject("Main").AddComponent<Main>();
        // A root with no components; each view is made as its child.
        GameObject canvas = new GameObject("Canvas");

        AlbumView album = Add<AlbumView>("AlbumView", canvas);
        album.Root = album.gameObject;
        album.m_CameraButton = Add<Button>("Camera", album.Root);
        album.m_WebButton = Add<Button>("Web", album.Root);
        // The row is made under a List object and kept as the album's Template.
        AlbumData row = Add<AlbumData>("Row", Object("List", album.Root));
        // Added on the row's own object rather than through Add, so the row's Screen line carries
        // the button's number.
        row.mButton = row.gameObject.AddComponent<Button>();
        row.NameText = Add<Text>("Date", row.gameObject);
        row.TypeText = Add<Text>("Type", row.gameObject);
        row.Image = Add<RawImage>("Thumbnail", row.gameObject);
        row.mDownloadDESText = Add<Text>("Hint", row.gameObject);
        row.mDownloadButton = Add<Button>("Download", row.gameObject);
        album.Template = row.gameObject;
        main.m_AlbumView = album;

        DeviceVideoView device = Video<DeviceVideoView>("DeviceVideoView", canvas);
        device.DeviceVideoViewRoot = Object("Controls", device.UIRoot);
        device.m_StartRecButton = Add<Button>("StartRec", device.DeviceVideoViewRoot);
        device.m_StopRecButton = Add<Button>("StopRec", device.DeviceVideoViewRoot);
        // StopRec starts hidden, so only StartRec is listed until recording begins.
        device.m_StopRecButton.gameObject.SetActive(false);
        device.m_SnapshotButton = Add<Button>("Snapshot", device.DeviceVideoViewRoot);
        // Snapshot starts hidden as well.
        device.m_SnapshotButton.gameObject.SetActive(false);
        device.m_AlbumButton = Add<Button>("Album", device.DeviceVideoViewRoot);
        device.m_VideoModeButton = Add<Toggle>("VideoMode", device.DeviceVideoViewRoot);
        // Video mode starts on and photo mode off.
        device.m_VideoModeButton.isOn = true;
        device.m_PhotoModeButton = Add<Toggle>("PhotoMode", device.DeviceVideoViewRoot);
        // The two mode toggles are one group: turning one on turns the other off.
        device.m_VideoModeButton.onValueChanged.AddListener(isOn => { if (isOn) device.m_PhotoModeButton.isOn = false; });
        // Both listeners act only when their toggle turns on, so the other toggle's change to off
        // starts no further change and the pair cannot loop.
        device.m_PhotoModeButton.onValueChanged.AddListener(isOn => { if (isOn) device.m_VideoModeButton.isOn = false; });
        main.m_DeviceVideoView = device;

        // Unlike the other views' controls, the file view's sit under Controls inside the UI root
        // that VR mode hides.
        FileVideoView file = Video<FileVideoView>("FileVideoView", canvas);
        file.FileVideoViewRoot = Object("Controls", file.UIRoot);
        file.BackButton = Add<Button>("Back", file.FileVideoViewRoot);
        file.PlayButton = Add<Button>("Play", file.FileVideoViewRoot);
        file.PauseButton = Add<Button>("Pause", file.FileVideoViewRoot);
        file.SharingButton = Add<Button>("Share", file.FileVideoViewRoot);
        file.DeleteButton = Add<Button>("Delete", file.FileVideoViewRoot);
        main.m_FileVideoView = file;

        PhotoView photo = Video<PhotoView>("PhotoView", canvas);
        photo.PhotoViewRoot = Object("Controls", photo.UIRoot);
        photo.BackButton = Add<Button>("Back", photo.PhotoViewRoot);
        photo.SharingButton = Add<Button>("Share", photo.PhotoViewRoot);
        main.m_PhotoView = photo;

        // The web view is not a video view: only its two buttons and the Page web view are made
        // for it.
        WebView web = Add<WebView>("WebView", canvas);
        web.m_CameraButton = Add<Button>("Camera", web.gameObject);
        web.m_AlbumButton = Add<Button>("Album", web.gameObject);
        web.m_UniWebView = Add<UniWebView>("Page", web.gameObject);
        main.m_WebView = web;

        ExportView export = Add<ExportView>("ExportView", canvas);
        export.FileName = Add<Text>("FileName", export.gameObject);
        export.ProgressRateSlider = Add<Slider>("Progress", export.gameObject);
        export.ProgressRateText = Add<Text>("Rate", export.gameObject);
        export.CancelButton = Add<Button>("Cancel", export.gameObject);
        export.OKButton = Add<Button>("OK", export.gameObject);
        // The export view starts hidden until something shows it.
        export.gameObject.SetActive(false);
        main.m_ExportView = export;

        ExitWindow exit = Add<ExitWindow>("ExitWindow", canvas);
        // The exit window's root is its own object, which stays active.
        exit.m_Root = exit.gameObject;
        exit.m_YESButton = Add<Button>("YES", exit.m_Root);
        exit.m_NOButton = Add<Button>("NO", exit.m_Root);
        main.m_ExitWindow = exit;

        // A third root beside Main and the Canvas; Host.Screen reads its Camera component's field
        // of view.
        FreeCamera camera = new GameObject("FreeCamera").AddComponent<FreeCamera>();
        camera.gameObject.AddComponent<Camera>();
        // VRView is a child of the camera object, not of the Canvas.
        camera.VRView = Object("VRView", camera.gameObject);
        main.FreeCamera = camera;
        return main;
    }

    /// <summary>
    /// A video view starts hidden, its controls under UIRoot, which VR mode hides, and the VR exit
    /// button outside it.
    /// </summary>
    static T Video<T>(string name, GameObject parent) where T : VideoView, new()
    {
        T view = Add<T>(name, parent);
        view.Root = view.gameObject;
        // Every video view starts hidden; Main shows the one it switches to.
        view.Root.SetActive(false);
        view.VideoImage = Add<RawImage>("Image", view.Root);
        view.VRViewExitButton = Add<Button>("VRViewExit", view.Root);
        // The mode buttons and effects go under UIRoot, while the image and the VR exit button
        // stay directly under Root.
        view.UIRoot = Object("UI", view.Root);
        view.GyroButton = Add<Button>("Gyro", view.UIRoot);
        view.TouchButton = Add<Button>("Touch", view.UIRoot);
        view.AsteroidViewButton = Add<Button>("AsteroidView", view.UIRoot);
        view.FisheyeViewButton = Add<Button>("FisheyeView", view.UIRoot);
        // The fisheye button starts hidden beside the asteroid view button.
        view.FisheyeViewButton.gameObject.SetActive(false);
        view.EffectButton = Add<Button>("Effect", view.UIRoot);
        view.EffectRoot = Object("Effects", view.UIRoot);
        // The effect buttons start hidden under their own root.
        view.EffectRoot.SetActive(false);
        // Effects keep this order: Plain, Warm, Bright.
        view.Effects = new[] { Add<Button>("Plain", view.EffectRoot), Add<Button>("Warm", view.EffectRoot), Add<Button>("Bright", view.EffectRoot) };
        return view;
    }

    static GameObject Object(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Parenting through the transform is what puts the new object in its parent's subtree for
        // Screen.
        go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Object(name, parent).AddComponent<T>();
    }
}
