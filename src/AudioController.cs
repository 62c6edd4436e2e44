/*
 * Plays sounds and one music track, each clip loaded from Resources on its first request and then
 * reused. Each sound name keeps its own child source, so playing a name again restarts that same
 * source. Every volume fade goes through fadeTo, which first cancels any running fade under the
 * same key, so at most one tween drives a source at a time. Stopping or pausing the music cancels
 * its fade too.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Sounds and music: clips from Resources/Sounds, one source per sound name (child "Sound_" + name)
/// and one looping music source (child "BGM").
/// </summary>
public class AudioController : Singleton_Normal<AudioController> {
	private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	private Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
	// running volume fade per source name ("BGM" for the music)
	private Dictionary<string, Tween> _fades = new Dictionary<string, Tween>();

	//===========Sound==============
	public void SoundPlay(string name, float volume, float pitch = 1, float fadeIn = 0) {
		AudioClip clip = getClip(name);
		if (clip == null) return;
		AudioSource s = getSource("Sound_" + name);
		s.clip = clip;
		s.loop = false;
		s.pitch = pitch;
		// With fadeIn the volume starts at 0 and rises to volume; without it the volume is set at
		// once.
		fadeTo(s, "Sound_" + name, volume, fadeIn, fadeIn > 0);
		s.Play();
	}

	public void SoundStop(string name, float fadeOut) {
		AudioSource s;
		// A name that has never been played has no source, so this does nothing.
		if (!_sources.TryGetValue("Sound_" + name, out s)) return;
		if (fadeOut <= 0) {
			killFade("Sound_" + name);
			s.Stop();
			return;
		}
		// Stop runs only when the fade completes; a killed tween does not call OnComplete, so a
		// new play of this name cancels the pending Stop.
		fadeTo(s, "Sound_" + name, 0, fadeOut, false).OnComplete(() => s.Stop());
	}

	public bool isSoundPlaying(string name) {
		AudioSource s;
		return _sources.TryGetValue("Sound_" + name, out s) && s.isPlaying;
	}

	//===========Music==============
	public void BGMPlay(string name, float volume, float fadeIn = 0) {
		AudioClip clip = getClip(name);
		if (clip == null) return;
		AudioSource s = getSource("BGM");
		// Stopped first so a new track starts from its beginning, even when the same clip is asked
		// for again.
		s.Stop();
		s.clip = clip;
		s.loop = true;
		s.pitch = 1;
		fadeTo(s, "BGM", volume, fadeIn, fadeIn > 0);
		s.Play();
	}

	public void BGMStop() {
		killFade("BGM");
		getSource("BGM").Stop();
	}

	public void BGMPause() {
		killFade("BGM");
		getSource("BGM").Pause();
	}

	// Music switched back on: the track goes on at full volume.
	public void BGMReplay() {
		AudioSource s = getSource("BGM");
		// If no track was ever set there is nothing to resume.
		if (s.clip == null) return;
		killFade("BGM");
		s.volume = 1;
		s.UnPause();
		// UnPause does not start a source that was stopped instead of paused, so Play covers that
		// case.
		if (!s.isPlaying) s.Play();
	}

	public void BGMSetVolume(float volume, float fade = 0) {
		fadeTo(getSource("BGM"), "BGM", volume, fade, false);
	}

	//===========Inner==============
	private AudioClip getClip(string name) {
		AudioClip clip;
		if (_clips.TryGetValue(name, out clip)) return clip;
		clip = Resources.Load<AudioClip>("Sounds/" + name);
		if (clip == null) {
			Debug.Log("AudioController: no clip Sounds/" + name);
			return null;
		}
		// Only found clips are cached; a missing name is looked up again, and logged, on every
		// call.
		_clips[name] = clip;
		return clip;
	}

	private AudioSource getSource(string childName) {
		AudioSource s;
		if (_sources.TryGetValue(childName, out s)) return s;
		GameObject go = new GameObject(childName);
		go.transform.SetParent(transform);
		s = go.AddComponent<AudioSource>();
		_sources[childName] = s;
		return s;
	}

	private void killFade(string key) {
		Tween t;
		if (_fades.TryGetValue(key, out t)) {
			t.Kill();
			_fades.Remove(key);
		}
	}

	// Sets the volume at once, or tweens it on unscaled time (from 0 when fromZero).
	private Tween fadeTo(AudioSource s, string key, float volume, float duration, bool fromZero) {
		killFade(key);
		if (duration <= 0) {
			s.volume = volume;
			return null;
		}
		if (fromZero) s.volume = 0;
		// SetUpdate(true) runs the tween on unscaled time, so fades still progress while
		// Time.timeScale is 0.
		Tween t = DOTween.To(() => s.volume, x => s.volume = x, volume, duration).SetUpdate(true);
		_fades[key] = t;
		return t;
	}
}
