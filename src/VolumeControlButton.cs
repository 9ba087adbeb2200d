/*
 * Toggles sound between full and muted and shows the matching icon; at start, the saved volume
 * sets the icon.
 */
using UnityEngine;

public class VolumeControlButton : GUI3DItem
{
	public GameObject soundOnRender;
	public GameObject soundOffRender;

	// Use this for initialization
	public override void Start()
	{
		base.Start();
		float vol = SaveLoadController.LoadSoundVolume();
		SetVolumeRender(vol);
		SetInputClickListener(VolumeOnOff);
	}

	private void VolumeOnOff(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		// The toggle reads AudioListener.volume, not the saved value, to decide which way to
		// switch.
		if(AudioListener.volume > 0)
		{
			SaveLoadController.SaveSoundVolume(0);
			SetVolumeRender(0);
		}
		else
		{
			SaveLoadController.SaveSoundVolume(1);
			SetVolumeRender(1);
		}
	}

	private void SetVolumeRender(float vol)
	{
		if(vol <= 0)
		{
			soundOnRender.SetActive(false);
			soundOffRender.SetActive(true);
		}
		else
		{
			soundOnRender.SetActive(true);
			soundOffRender.SetActive(false);
		}
	}
}
