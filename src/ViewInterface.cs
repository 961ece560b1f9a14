/*
 * Base view holding the buttons shared by the viewer screens and wiring them to global state in
 * Main.gMain. Init must run once before use: it registers click listeners, sets the gyro and touch
 * buttons from isUseGyro and hides the VR exit button. Effect buttons store a value in
 * Main.gMain.EffectColor; the view buttons move the free camera between views.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewInterface : MonoBehaviour 
{
	public GameObject Root;
	public GameObject UIRoot;

	public Button GyroButton;
	public Button TouchButton;
	//特效按钮
	public Button EffectButton;
	public GameObject EffectRoot;
	public Button[] Effects;
	//视角控件
	public Button AsteroidViewButton;
	public Button FisheyeViewButton;
	public Button VRViewExitButton;

	public virtual void Show(bool isShow)
	{}
	
	public void Update()
	{}

	//初始化页面控件
	public virtual void Init()
	{
		// AddListener appends on each call, so calling Init twice would run every handler twice
		// per click.
		TouchButton.onClick.AddListener(OnTouchButton);
		GyroButton.onClick.AddListener(OnGyroButton);
		TouchButton.gameObject.SetActive(Main.gMain.isUseGyro);
		GyroButton.gameObject.SetActive(!Main.gMain.isUseGyro);

		EffectButton.onClick.AddListener(this.OnEffectShow);
		// Effects needs at least three entries, one per effect handler.
		Effects[0].onClick.AddListener(this.OnEffect1);
		Effects[1].onClick.AddListener(this.OnEffect2);
		Effects[2].onClick.AddListener(this.OnEffect3);

		AsteroidViewButton.onClick.AddListener(this.OnAsteroidViewButton);
		FisheyeViewButton.onClick.AddListener(this.OnFisheyeViewButton);

		// Clears earlier exit listeners; OnFisheyeViewButton adds one only when the VR view is
		// entered.
		VRViewExitButton.onClick.RemoveAllListeners();
		VRViewExitButton.gameObject.SetActive(false);
	}

    void OnGyroButton()
	{
		Main.gMain.isUseGyro = true;
		TouchButton.gameObject.SetActive(Main.gMain.isUseGyro);
		GyroButton.gameObject.SetActive(!Main.gMain.isUseGyro);
	}
	void OnTouchButton()
	{
		Main.gMain.isUseGyro = false;
		
		TouchButton.gameObject.SetActive(Main.gMain.isUseGyro);
		GyroButton.gameObject.SetActive(!Main.gMain.isUseGyro);
	}
	
	public void OnEffectShow()
	{
		EffectRoot.SetActive(true);
	}
    public void OnEffect1()
    {
        EffectRoot.SetActive(false);
        // Each effect stores a four-component value that VideoView passes to its shader as
        // _EFF_COLOR; the others are (1.25, 1, 0.8, 1) and (1.25, 1.25, 1.25, 1).
        Main.gMain.EffectColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
    }
	public void OnEffect2()
	{

		Main.gMain.EffectColor = new Vector4(1.25f, 1.0f, 0.8f, 1.0f);
		EffectRoot.SetActive(false);
	}
    public void OnEffect3()
    {
		Main.gMain.EffectColor = new Vector4(1.25f,1.25f,1.25f, 1.0f);
		EffectRoot.SetActive(false);
    }
    void OnAsteroidViewButton()
    {
        Main.gMain.FreeCamera.ToFisheyeView();
        AsteroidViewButton.gameObject.SetActive(false);
        FisheyeViewButton.gameObject.SetActive(true);
        VRViewExitButton.gameObject.SetActive(false);
    }

    void OnFisheyeViewButton()
    {
        // Entering the VR view hides UIRoot, forces gyro mode and shows only the exit button,
        // whose listener is removed again on exit so clicks never stack.
        Main.gMain.FreeCamera.ToVRView();
        AsteroidViewButton.gameObject.SetActive(false);
        FisheyeViewButton.gameObject.SetActive(false);

        VRViewExitButton.gameObject.SetActive(true);
		UIRoot.SetActive(false);
		OnGyroButton();
        VRViewExitButton.onClick.AddListener(OnVRViewExitButton);
    }
    void OnVRViewExitButton()
    {
        Main.gMain.FreeCamera.ToAsteroidView();
        AsteroidViewButton.gameObject.SetActive(true);
        FisheyeViewButton.gameObject.SetActive(false);
        VRViewExitButton.gameObject.SetActive(false);
		UIRoot.SetActive(true);
        VRViewExitButton.onClick.RemoveAllListeners();
    }
}
