using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Plays music, ambience and effects by clip id (SoundEffect). Nothing is heard: what plays is
/// kept, so the current music and ambience and the last effects can be read back.
/// </summary>
public class AudioManager : MonoBehaviour {
	/// <summary>
	/// A playing clip. volume is its own fade level (0..1), before the channel volume.
	/// </summary>
	public class AudioHandle {
		public string id;
		public float volume = 1f;
		public bool isPlaying = true;
		internal float fadeTarget = 1f;
	}

	const int MaxEffects = 16;

	[SerializeField] float m_MusicFadeTime = 0.5f;

	public FloatReactiveProperty musicVolume = new FloatReactiveProperty(1f);
	public FloatReactiveProperty effectsVolume = new FloatReactiveProperty(1f);

	public AudioHandle music { get; private set; }
	public AudioHandle ambience { get; private set; }
	/// <summary>
	/// The last effects played, oldest first.
	/// </summary>
	public List<string> effects { get; private set; } = new List<string>();

	/// <summary>
	/// Cross-fades from the current music; the same music already playing goes on undisturbed.
	/// </summary>
	public void PlayMusic(string id) {
		if(music != null && music.id == id) {
			return;
		}

		StopMusic(m_MusicFadeTime);
		music = Play(id);
		StartCoroutine(Fade(music, 0f, 1f, m_MusicFadeTime));
	}

	public AudioHandle PlayMusicImmediate(string id) {
		StopMusic();
		music = Play(id);
		return music;
	}

	/// <summary>
	/// The music fades out over fade seconds of real time, then stops.
	/// </summary>
	public void StopMusic(float fade = 0f) {
		if(music != null) {
			StartCoroutine(Fade(music, music.volume, 0f, fade));
			music = null;
		}
	}

	public void PlayAmbience(string id) {
		if(ambience != null) {
			ambience.isPlaying = false;
		}
		ambience = Play(id);
	}

	public void PlayEffect(string id) {
		effects.Add(id);
		if(effects.Count > MaxEffects) {
			effects.RemoveAt(0);
		}
	}

	public void PlayButtonPress(bool positive = true) {
		PlayEffect(positive ? SoundEffect.ButtonPressPositive : SoundEffect.ButtonPress);
	}

	public void PlayButtonSelect() {
		PlayEffect(SoundEffect.ButtonSelect);
	}

	public void LateReset() {
		StopMusic();
		if(ambience != null) {
			ambience.isPlaying = false;
			ambience = null;
		}
		effects.Clear();
	}

	AudioHandle Play(string id) {
		return new AudioHandle { id = id };
	}

	/// <summary>
	/// A later fade of the same handle takes over from this one.
	/// </summary>
	IEnumerator Fade(AudioHandle handle, float from, float to, float duration) {
		handle.fadeTarget = to;
		for(float t = 0f; t < duration; t += Time.unscaledDeltaTime) {
			if(handle.fadeTarget != to) {
				yield break;
			}
			handle.volume = Mathf.Lerp(from, to, t / duration);
			yield return null;
		}

		handle.volume = to;
		handle.isPlaying = to > 0f;
	}
}
