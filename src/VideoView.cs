/*
 * Shows live camera video on a generated sphere: native callbacks deliver audio bytes and the Y, U
 * and V planes of each frame, which are uploaded into textures that one material combines with
 * three shared mapping textures. Init creates the YUV holder and callback delegates, then OnInit
 * builds the mapping textures through CamAPI, so they exist before the first frame reaches
 * CreateSphere and binds them. The draw callback reallocates the plane textures and rebuilds the
 * sphere only when the frame size changes. Show toggles the root and sphere, and Update pumps the
 * native device each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoView : ViewInterface
{
	/// <summary>
	/// Native device handle; while it is not IntPtr.Zero, Update calls CamAPI.UVC_Run on it once
	/// per frame.
	/// </summary>
	public IntPtr m_pDevice = IntPtr.Zero;
	
	//全景视频	球形视频
	public GameObject Sphere;
	public RawImage VideoImage;
	public YUVTextureData YUVData;
	/// <summary>
	/// The callback delegates are held in fields so the delegate objects stay referenced for as
	/// long as this view is.
	/// </summary>
	public CamAPI.DrawCallBackFunc m_DrawCallBackFunc;
	public CamAPI.AudioCallBackFunc m_AudioCallbackFunc;
	public const int outWidth = 1920;
	public const int outHeight = 960;
	/// <summary>
	/// Static, so the mapping textures and map handle are shared by every VideoView; OnInit skips
	/// all the work once m_pMapData is non-zero.
	/// </summary>
	public static Texture2D[] m_MapTexture = new Texture2D[3];
	private bool m_isShow = false;
	public static IntPtr m_pMapData;

	public Material MainMat;
	// Use this for initialization
	public override void Init()
	{
		
		base.Init();
		//设备视频流
		YUVData = new YUVTextureData();
		m_DrawCallBackFunc = new CamAPI.DrawCallBackFunc(this.OnMediaPlayerDraw);
		m_AudioCallbackFunc = new CamAPI.AudioCallBackFunc(this.OnMediaPlayerAudio);

		OnInit();
	}
	
	//是否显示的场景	主要处理一些优化的问题
	public override void Show(bool isShow)
	{
		// Returns early when the state is unchanged, so OnShow and OnHide run only on a
		// transition; since m_isShow starts false, a first Show(false) does nothing.
		if (m_isShow == isShow)
			return;
		m_isShow = isShow;
		if (isShow)
		{
			OnShow();
		}
		else
		{
			OnHide();
		}
	}
	
	//显示地球的视频
	public virtual void OnShow() 
	{
		this.Root.SetActive(true);
		if(Sphere!=null)
			Sphere.SetActive(true);

		// The touch button shows while the gyro is in use and the gyro button otherwise, so only
		// the button that switches mode is visible.
		TouchButton.gameObject.SetActive(Main.gMain.isUseGyro);
		GyroButton.gameObject.SetActive(!Main.gMain.isUseGyro);
		
	}
	
	public virtual void OnHide() 
	{
		this.Root.SetActive(false);

		if(Sphere!=null)
			Sphere.SetActive(false);
	}

	//初始化地球视频的映射数据纹理
	public virtual void OnInit() 
	{
		if (m_pMapData == IntPtr.Zero)
		{
			int mapWidth = outWidth;
			int mapHeight = outHeight;
			// The first four CamData values are each scaled by 0.24 and truncated to int before
			// the native map setup.
			m_pMapData = CamAPI.Map_InitMap((int)(Main.CamData[0] * 0.24f), (int)(Main.CamData[1] * 0.24f), (int)(Main.CamData[2] * 0.24f), (int)(Main.CamData[3] * 0.24f), outWidth, 720, mapWidth, mapHeight);
			m_MapTexture[0] = new Texture2D(mapWidth, mapHeight, TextureFormat.RGFloat, false);
			m_MapTexture[1] = new Texture2D(mapWidth, mapHeight, TextureFormat.RGFloat, false);
			m_MapTexture[2] = new Texture2D(mapWidth, mapHeight, TextureFormat.RFloat, false);

			// The two XY buffers hold two floats per pixel to match RGFloat, the third buffer one
			// float per pixel to match RFloat.
			float[] xy0Buffer = new float[mapWidth * mapHeight * 2];
			float[] xyBuffer = new float[mapWidth * mapHeight * 2];
			float[] aBuffer = new float[mapWidth * mapHeight];
			// Pinning keeps the buffer addresses fixed while native code fills them and
			// LoadRawTextureData reads them; the handles are freed only after Apply.
			var pinnedArray1 = System.Runtime.InteropServices.GCHandle.Alloc(xyBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);
			var pinnedArray2 = System.Runtime.InteropServices.GCHandle.Alloc(xy0Buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
			var pinnedArray3 = System.Runtime.InteropServices.GCHandle.Alloc(aBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);
			IntPtr xyBufferPtr = pinnedArray1.AddrOfPinnedObject();
			IntPtr xy0BufferPtr = pinnedArray2.AddrOfPinnedObject();
			IntPtr aBufferPtr = pinnedArray3.AddrOfPinnedObject();
			
			CamAPI.Map_GenVideoMappingTexture(m_pMapData, xyBufferPtr, xy0BufferPtr, aBufferPtr);
			// Byte counts are pixels times bytes per pixel: at 1920 by 960, RGFloat takes
			// 1920*960*8 = 14,745,600 bytes and RFloat 7,372,800.
			m_MapTexture[0].LoadRawTextureData(xyBufferPtr, mapWidth * mapHeight * 8);
			m_MapTexture[1].LoadRawTextureData(xy0BufferPtr, mapWidth * mapHeight * 8);
			m_MapTexture[2].LoadRawTextureData(aBufferPtr, mapWidth * mapHeight * 4);
			m_MapTexture[0].Apply();
			m_MapTexture[1].Apply();
			m_MapTexture[2].Apply();
			pinnedArray1.Free();
			pinnedArray2.Free();
			pinnedArray3.Free();

		}
	}

	public void OnMediaPlayerAudio(IntPtr data, int size)
	{
		// Copies size bytes out of the native buffer into a new managed array, so only a managed
		// copy is passed to Main.gMain.AddAudioData.
		byte[] bytes = new byte[size];
		System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, size);
		Main.gMain.AddAudioData(bytes);
	}


	public void OnMediaPlayerDraw(IntPtr y, IntPtr u, IntPtr v, int FrameWidth, int FrameHeight)
	{
		if (YUVData.Y != null)
		{
			// Textures from a frame of another size are destroyed and nulled so the block below
			// recreates them at the new size.
			if (YUVData.Y.width != FrameWidth || YUVData.Y.height != FrameHeight)
			{
				Destroy(YUVData.Y);
				Destroy(YUVData.U);
				Destroy(YUVData.V);
				YUVData.Y = null;
				YUVData.U = null;
				YUVData.V = null;
			}
		}
		if (YUVData.Y == null)
		{
			// Y is full size and U and V half width and half height; a 1920 by 960 frame gives
			// 1,843,200 bytes for Y and 960*480 = 460,800 each for U and V. The final true makes
			// the textures linear.
			YUVData.Y = new Texture2D(FrameWidth, FrameHeight, TextureFormat.R8, false, true);
			YUVData.U = new Texture2D(FrameWidth / 2, FrameHeight / 2, TextureFormat.R8, false, true);
			YUVData.V = new Texture2D(FrameWidth / 2, FrameHeight / 2, TextureFormat.R8, false, true);
			// Reached only on the first frame and after a size change, so the sphere is not
			// rebuilt every frame.
			CreateSphere();
		}
		YUVData.Y.LoadRawTextureData(y, FrameWidth * FrameHeight);
		YUVData.U.LoadRawTextureData(u, FrameWidth / 2 * FrameHeight / 2);
		YUVData.V.LoadRawTextureData(v, FrameWidth / 2 * FrameHeight / 2);

		// Apply uploads the loaded bytes to the GPU; without it the material would keep sampling
		// the previous contents.
		YUVData.Y.Apply();
		YUVData.U.Apply();
		YUVData.V.Apply();

		if (MainMat != null)
		{
			// The effect color chosen through the ViewInterface effect buttons is pushed to the
			// shader every frame, so a change shows on the next frame.
			MainMat.SetVector("_EFF_COLOR", Main.gMain.EffectColor);
		}
	}

	//创建球形的纹理
	private void CreateSphere()
	{
		// The old sphere and its material are destroyed and a fresh material is created, so the
		// new mesh binds the textures that were just reallocated.
		if (Sphere != null)
		{
			GameObject.Destroy(Sphere);
			Sphere = null;
			Destroy(MainMat);
		}
		
		Sphere = new GameObject("Sphere");
		Sphere.transform.localScale = Vector3.one;
		Sphere.transform.position = Vector3.zero;
		MeshRenderer meshRenderer = Sphere.AddComponent<MeshRenderer>();
		MeshFilter meshFilter = Sphere.AddComponent<MeshFilter>();
		Mesh mesh = OctahedronSphereCreator.Create(6, 18);
		
		meshFilter.mesh = mesh;
		MainMat= new Material(Shader.Find("QUAVEREX/Video"));
		// Plane textures go to _Y, _U and _V and the mapping textures to _XY1, _XY2 and _A, so
		// OnInit must have run before the first frame arrives.
		MainMat.SetTexture("_Y", YUVData.Y);
		MainMat.SetTexture("_U", YUVData.U);
		MainMat.SetTexture("_V", YUVData.V);
		MainMat.SetTexture("_XY1", m_MapTexture[0]);
		MainMat.SetTexture("_XY2", m_MapTexture[1]);
		MainMat.SetTexture("_A", m_MapTexture[2]);
		meshRenderer.material = MainMat;
		
		Sphere.SetActive(true);
		
	}

    void Update()
    {
        if (m_pDevice != IntPtr.Zero)
        {
            CamAPI.UVC_Run(m_pDevice);
        }

        // Escape leaves this view for the album view.
        if (Input.GetKeyDown(KeyCode.Escape))
            Main.ToAlbumView(true);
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
    
    void OnAsteroidViewButton()
    {
        Main.gMain.FreeCamera.ToAsteroidView();
        AsteroidViewButton.gameObject.SetActive(false);
        FisheyeViewButton.gameObject.SetActive(true);
    }

    void OnFisheyeViewButton()
    {
        Main.gMain.FreeCamera.ToFisheyeView();
        AsteroidViewButton.gameObject.SetActive(true);
        FisheyeViewButton.gameObject.SetActive(false);
    }
   
}
