using UnityEngine;

/// <summary>
/// The player's system settings, read from PlayerPrefs when created. SaveSettings writes them back;
/// ApplySettings hands the window mode and resolution to the screen.
/// </summary>
public class SystemSettings {
	public float MusicVolume;
	public float SFXVolume;
	public bool IsFullScreen;
	public Resolution Resolution;
	public bool IsPowerSaving;

	public SystemSettings() {
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
		SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1f);
		IsFullScreen = PlayerPrefs.GetInt("FullScreen", 1) == 1;
		Resolution = new Resolution { width = PlayerPrefs.GetInt("ResolutionWidth", Screen.width), height = PlayerPrefs.GetInt("ResolutionHeight", Screen.height) };
		IsPowerSaving = PlayerPrefs.GetInt("PowerSaving", 0) == 1;
	}

	public void SaveSettings() {
		PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
		PlayerPrefs.SetFloat("SFXVolume", SFXVolume);
		PlayerPrefs.SetInt("FullScreen", IsFullScreen ? 1 : 0);
		PlayerPrefs.SetInt("ResolutionWidth", Resolution.width);
		PlayerPrefs.SetInt("ResolutionHeight", Resolution.height);
		PlayerPrefs.SetInt("PowerSaving", IsPowerSaving ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void ApplySettings() {
		Screen.SetResolution(Resolution.width, Resolution.height, IsFullScreen);
	}
}
