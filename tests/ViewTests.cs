/*
 * xUnit tests that drive the app's views through AppTest helpers. Start boots the app with or
 * without a camera, Tap presses a button, Host.Command sends back, pinch, drag and tilt input, and
 * Shows checks whether a view is visible. Each test starts the app first, then asserts which views
 * are visible and the camera state after each step.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ViewTests : AppTest
{
    [Fact]
    public void StartsOnTheAlbumOfThePhoneWithNoCamera()
    {
        // The single empty .mp4 in the phone's Movie folder is created before Start, so the album
        // lists exactly one row, typed "Video".
        Directory.CreateDirectory(Phone + "Movie");
        File.WriteAllBytes(Phone + "Movie/1700000000.mp4", new byte[16]);
        Start(withCamera: false);

        Assert.Equal(IntPtr.Zero, Main.m_pDevice);
        Assert.True(Shows(main.m_AlbumView));
        Assert.False(Shows(main.m_DeviceVideoView) || Shows(main.m_FileVideoView) || Shows(main.m_PhotoView) || Shows(main.m_WebView) || Shows(main.m_ExportView) || Shows(main.m_ExitWindow));
        AlbumData row = Assert.Single(main.m_AlbumView.m_AlbumDataList);
        Assert.Equal("Video", row.TypeText.text);
    }

    [Fact]
    public void BackLeavesAVideoViewThenAsksBeforeQuitting()
    {
        Start(withCamera: false);
        Tap(main.m_AlbumView.m_CameraButton);
        // The first back only leaves the device video view for the album; the exit window stays
        // closed.
        Host.Command("back");
        Assert.True(Shows(main.m_AlbumView));
        Assert.False(Shows(main.m_DeviceVideoView) || Shows(main.m_ExitWindow));

        Host.Command("back");
        Assert.True(Shows(main.m_ExitWindow));
        Tap(main.m_ExitWindow.m_NOButton);
        Assert.False(Shows(main.m_ExitWindow));

        // After NO dismisses the exit window, quitting again takes two backs.
        Host.Command("back");
        Assert.False(Application.isQuitting);
        Host.Command("back");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void WebViewShowsNoPageFromTheAlbumAndItsButtonsLeaveIt()
    {
        Start(withCamera: false);
        Tap(main.m_AlbumView.m_WebButton);
        Assert.True(Shows(main.m_WebView) && main.m_WebView.m_UniWebView.isShowing);
        // A web view opened from the album has no URL loaded.
        Assert.Null(main.m_WebView.m_UniWebView.url);
        Assert.False(Shows(main.m_AlbumView));

        Tap(main.m_WebView.m_CameraButton);
        Assert.True(Shows(main.m_DeviceVideoView));
        Assert.False(Shows(main.m_WebView) || main.m_WebView.m_UniWebView.isShowing);

        Tap(main.m_AlbumView.m_WebButton);
        Tap(main.m_WebView.m_AlbumButton);
        Assert.True(Shows(main.m_AlbumView));
        Assert.False(Shows(main.m_WebView));
    }

    [Fact]
    public void LookControlsCycleViewsFollowTheGyroscopeAndKeepZoomInBounds()
    {
        Start(withCamera: false);
        Tap(main.m_AlbumView.m_CameraButton);
        DeviceVideoView view = main.m_DeviceVideoView;
        FreeCamera freeCamera = main.FreeCamera;
        Camera camera = freeCamera.GetComponent<Camera>();
        Assert.Equal((1, 140f), (freeCamera.ViewMode, camera.fieldOfView));

        // The view starts at 140; pinch -100 widens it to 140.5, and holding the fingers still
        // afterwards leaves it there.
        Host.Command("pinch -100");
        Assert.Equal(140.5f, camera.fieldOfView);
        HoldPinch(-100);
        Assert.Equal(140.5f, camera.fieldOfView);
        // A huge pinch stops at 80, the narrow bound in mode 1.
        Host.Command("pinch 40000");
        Assert.Equal(80f, camera.fieldOfView);
        Host.Command("drag 100 0");
        // In mode 1, dragging moves the camera while keeping it 15 units from the origin.
        Assert.Equal(15f, freeCamera.transform.position.magnitude, 3);

        // Mode 0 starts at 80 and bottoms out at 60. Dragging rotates the camera but leaves it at
        // the origin.
        Tap(view.AsteroidViewButton);
        Assert.Equal((0, 80f), (freeCamera.ViewMode, camera.fieldOfView));
        Host.Command("pinch 40000");
        Assert.Equal(60f, camera.fieldOfView);
        Host.Command("pinch -100");
        HoldPinch(-100);
        Assert.Equal(60.5f, camera.fieldOfView);
        Quaternion before = freeCamera.transform.rotation;
        Host.Command("drag 100 0");
        Assert.NotEqual(before, freeCamera.transform.rotation);
        Assert.Equal(0f, freeCamera.transform.position.magnitude);

        // Mode 2 disables the camera, hides the gyro button, and turns on the gyro and the VR
        // view.
        Tap(view.FisheyeViewButton);
        Assert.Equal(2, freeCamera.ViewMode);
        Assert.False(camera.enabled || Shows(view.GyroButton));
        Assert.True(main.isUseGyro && freeCamera.VRView.activeSelf);
        Tap(view.VRViewExitButton);
        Assert.Equal((1, 140f), (freeCamera.ViewMode, camera.fieldOfView));
        Assert.True(Shows(view.AsteroidViewButton) && Shows(view.TouchButton));

        // While the gyro is on, tilting moves the rotation. After the touch button turns it off,
        // the same tilt no longer restores the turned rotation.
        Host.Command("tilt 0 90 0");
        Quaternion turned = freeCamera.transform.rotation;
        Host.Command("tilt 0 0 0");
        Assert.NotEqual(turned, freeCamera.transform.rotation);
        Tap(view.TouchButton);
        Host.Command("tilt 0 90 0");
        Assert.False(main.isUseGyro || Shows(view.TouchButton));
        Assert.NotEqual(turned, freeCamera.transform.rotation);

        Tap(view.EffectButton);
        Assert.True(view.EffectRoot.activeSelf);
        // Picking the second effect sets the effect colour and closes the effect panel.
        Tap(view.Effects[1]);
        Assert.Equal(new Vector4(1.25f, 1.0f, 0.8f, 1.0f), main.EffectColor);
        Assert.False(view.EffectRoot.activeSelf);
    }

    // Two fingers held still where the example's pinch of that spread left them.
    static void HoldPinch(float spread)
    {
        // With a spread of -100, the fingers sit at x 400 and 500. Stationary phase means no
        // movement should change the zoom.
        Input.touches = new[] { new Touch { phase = TouchPhase.Stationary, position = new Vector2(400, 500) }, new Touch { phase = TouchPhase.Stationary, position = new Vector2(600 + spread, 500) } };
        Frames(2);
        // The touches are cleared afterwards, so later commands see no fingers down.
        Input.touches = new Touch[0];
    }
}
