using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects. It lives on the managers object that the
/// loading scene keeps across scenes; Global.soundManager points at it.
/// </summary>
public class SoundManager : MonoBehaviour {
	public enum BgmTypes {
		TitleMusic,
		SlotMusic,
		TrapMusic,
		BattleMusic
	}

	public AudioSource bgmAudioSource;
	public AudioSource fxAudioSource;
	public AudioClip titleMusic;
	public AudioClip slotMusic;
	public AudioClip trapMusic;
	public AudioClip battleMusic;

	public AudioClip buttonCompleted;
	public AudioClip buttonOkSound;
	public AudioClip buttonErrorSound;
	public AudioClip menuSound;
	public AudioClip starShellShotSound;
	public AudioClip clayShotSound;

	public void PlayBgm(BgmTypes bgmType) {
		AudioClip[] bgmClips = { titleMusic, slotMusic, trapMusic, battleMusic };
		bgmAudioSource.clip = bgmClips[(int)bgmType];
		bgmAudioSource.loop = true;
		bgmAudioSource.volume = Global.bgmVolume;
		bgmAudioSource.Play();
	}

	public void PlayFxSound(AudioClip clip) {
		fxAudioSource.PlayOneShot(clip, Global.fxVolume);
	}

	public void SetBgmVolume(float volume) {
		bgmAudioSource.volume = volume;
	}
}
