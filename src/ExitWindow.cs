/*
 * Confirm-quit panel: Init wires the buttons and hides it, Show reveals it, YES quits and NO hides
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
using KGFUtils.Settings;

public class ExitWindow : MonoBehaviour
{
	[SerializeField]
	public Button m_YESButton;

	[SerializeField]
	public Button m_NOButton;

	[SerializeField]
	public GameObject m_Root;

	/// <summary>
	/// Each call adds the listeners again, so a second call would run each handler twice per click.
	/// </summary>
	public void Init()
	{
		m_YESButton.onClick.AddListener(OnYES);
		m_NOButton.onClick.AddListener(OnNO);
		m_Root.SetActive(false);
	}

	public void OnCamera()
	{
		Main.ToDeviceVideoView();
	}

	public void OnAlbum()
	{
		Main.ToAlbumView(true);
	}

	public void Show()
	{
		m_Root.SetActive(true);
	}

	public void OnYES()
	{
		Application.Quit();
	}

	public void OnNO()
	{
		m_Root.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
		// Escape quits at once, without showing the panel.
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
}
