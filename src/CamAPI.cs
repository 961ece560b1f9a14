/*
 * Declares the entry points of the native SCamera library and the callback types it calls back
 * into. The functions cover the camera connection and frame receiving, the camera album (list,
 * download, delete), local file playback, export tasks with progress polling, and pixel-mapping
 * objects. Handles come back as IntPtr or UIntPtr and are passed to the matching close, release or
 * destroy call.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class CamAPI
{

    	/// <summary>
    	/// All three delegate types use cdecl to match the native side. A delegate passed to native
    	/// code must stay referenced from managed code for as long as native code may call it, or
    	/// the garbage collector can reclaim it.
    	/// </summary>
    	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void Unity3DLogCallBackFunc(int l, [MarshalAs(UnmanagedType.LPStr)] string Str);

	/// <summary>
	/// Receives pointers to the Y, U and V planes of one frame, together with its width and height.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void DrawCallBackFunc(IntPtr y, IntPtr u, IntPtr v, int FrameWidth, int FrameHeight);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void AudioCallBackFunc(IntPtr data, int size);

	/// <summary>
	/// Callers in this program treat an IntPtr.Zero return as no device.
	/// </summary>
	[DllImport("SCamera")]
	public static extern System.IntPtr UVC_Connect(int vid, int pid, int fd, [MarshalAs(UnmanagedType.LPStr)]string fs, Unity3DLogCallBackFunc _Callback);

	[DllImport("SCamera")]
	public static extern void UVC_Close(System.IntPtr p);

	[DllImport("SCamera")]
	public static extern void UVC_Run(System.IntPtr p);

	[DllImport("SCamera")]
	public static extern int UVC_StartRecv(System.IntPtr p, DrawCallBackFunc DrawCallBack);

	[DllImport("SCamera")]
	public static extern int UVC_StopRecv(System.IntPtr p);


	[DllImport("SCamera")]
	public static extern int UVC_SendCmd(System.IntPtr p, int Cmd);

    [DllImport("SCamera")]
    public static extern void UVC_UpdateAlbum(System.IntPtr p);

    /// <summary>
    /// Type is 0 for videos and 1 for photos in the album calls made by AlbumView.
    /// </summary>
    [DllImport("SCamera")]
    public static extern int UVC_GetAlbumCount(System.IntPtr p , int Type);

    [DllImport("SCamera")]
    public static extern uint UVC_GetAlbumData(System.IntPtr p , int Type , int Index );

    /// <summary>
    /// The bool returns use the default interop marshaling of a 4-byte value.
    /// </summary>
    [DllImport("SCamera")]
    public static extern bool UVC_DownloadFile(System.IntPtr p, int Type, uint _ID);

    [DllImport("SCamera")]
    public static extern bool UVC_DeleteFile(System.IntPtr p , int Type , uint _ID);
    

    [DllImport("SCamera")]
	public static extern System.IntPtr UVC_OpenFile([MarshalAs(UnmanagedType.LPStr)]string fileName, DrawCallBackFunc _Callback, AudioCallBackFunc _AudioCallback);

	[DllImport("SCamera")]
	public static extern void UVC_CloseFile(System.IntPtr pUVCData);

	[DllImport("SCamera")]
	public static extern void UVC_Play(System.IntPtr p);

	[DllImport("SCamera")]
	public static extern void UVC_Pause(System.IntPtr p);

	/// <summary>
	/// Returns a task handle to poll with GetExportTaskProgressRate and GetExportTaskState, and to
	/// free with DestroyExportTask.
	/// </summary>
	[DllImport("SCamera")]
	public static extern System.UIntPtr CreateExportTask(
		int ox0, int oy0, int ox1, int oy1,
		uint _ID,
		int outSizeW,
		[MarshalAs(UnmanagedType.LPStr)]string SaveDir
		);

	[DllImport("SCamera")]
	public static extern System.UIntPtr CreateExportTaskPhoto(
		int ox0, int oy0, int ox1, int oy1,
		uint _ID,
		int outSizeW,
		[MarshalAs(UnmanagedType.LPStr)]string SaveDir,

		byte[] rawData,
		int InputW,
		int InputH
		);
	[DllImport("SCamera")]
	public static extern int GetExportTaskProgressRate(
		System.UIntPtr _Task
	);

	[DllImport("SCamera")]
	public static extern int GetExportTaskState(
		System.UIntPtr _Task
	);

	[DllImport("SCamera")]
	public static extern void DestroyExportTask(
		System.UIntPtr _Task
	);


	/// <summary>
	/// The returned map handle is used by the Map_ getters and Map_Run and is freed with
	/// Map_Release.
	/// </summary>
	[DllImport("SCamera")]
	public static extern System.IntPtr Map_InitMap(int ox0, int oy0, int ox1, int oy1,
		int inWidth, int inHeight, int outWidth, int outHeight);
	[DllImport("SCamera")]
	public static extern void Map_Release(System.IntPtr pMap);
	[DllImport("SCamera")]
	public static extern int Map_GetInputHeight(System.IntPtr pMap);
	[DllImport("SCamera")]
	public static extern int Map_GetInputWidth(System.IntPtr pMap);
	[DllImport("SCamera")]
	public static extern int Map_GetOutputHeight(System.IntPtr pMap);
	[DllImport("SCamera")]
	public static extern int Map_GetOutputWidth(System.IntPtr pMap);
	[DllImport("SCamera")]
	public static extern System.IntPtr Map_Run(System.IntPtr pMap, System.IntPtr pTexture0);
	[DllImport("SCamera")]
	public static extern void Map_GenVideoMappingTexture(System.IntPtr pMap, System.IntPtr pATextureXY, System.IntPtr pBTextureXY, System.IntPtr pAlphaTexture);

	/// <summary>
	/// Unlike the Map_ functions, this call takes no handle and passes managed byte arrays for both
	/// buffers.
	/// </summary>
	[DllImport("SCamera")]
	public static extern void MapPhoto(int ox0, int oy0, int ox1, int oy1,
		int inWidth, int inHeight, int outWidth, int outHeight,
		byte[] pSrcData, byte[] pOutData);


}
