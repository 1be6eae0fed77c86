/*
 * Tracks Unity AudioSources in two lists, one for sound streams and one for music, each with its
 * own enable flag and volume read from PlayerPrefs. Init must run before any play, stop, pause or
 * volume call, because it creates both lists. Release stops every listed source and empties the
 * lists. Volume and enable changes are saved to PlayerPrefs and applied to every listed source of
 * that kind as the stored volume times one or zero. One-shot sounds skip the lists and play
 * through PlayClipAtPoint only while sounds are enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{

	/// <summary>
	/// Sources started through PlayStream. Each appears at most once, because AddStream checks
	/// Contains first. The list stays null until Init runs.
	/// </summary>
	static List<AudioSource> streams;
	static List<AudioSource> musics;

	/// <summary>
	/// These are the defaults when PlayerPrefs holds no saved value, and Init overwrites them from
	/// any stored keys.
	/// </summary>
	static bool sounds_enabled = true;
	static bool music_enabled = true;

	static float sounds_volume = 1;
	static float music_volume = 1;

	/// <summary>
	/// Each setting is read only if its key exists, so a first run keeps the field defaults. The
	/// flags are stored as int 1 or 0, and any other stored int reads as disabled. A second Init
	/// replaces both lists without stopping the sources already in them.
	/// </summary>
	public static void Init()
	{
		if (PlayerPrefs.HasKey("music_enabled"))
		{
			music_enabled = PlayerPrefs.GetInt("music_enabled") == 1;
		}

		if (PlayerPrefs.HasKey("sounds_enabled"))
		{
			sounds_enabled = PlayerPrefs.GetInt("sounds_enabled") == 1;
		}

		if (PlayerPrefs.HasKey("music_volume"))
		{
			music_volume = PlayerPrefs.GetFloat("music_volume");
		}

		if (PlayerPrefs.HasKey("sounds_volume"))
		{
			sounds_volume = PlayerPrefs.GetFloat("sounds_volume");
		}
		streams = new List<AudioSource>();
		musics = new List<AudioSource>();
	}
	
	public static void Release()
	{
		ReleaseSources(streams);
		ReleaseSources(musics);
	}
	
	/// <summary>
	/// Sources are stopped but not destroyed, and the enable flags and volumes are left as they
	/// are.
	/// </summary>
	static void ReleaseSources(List<AudioSource> sources)
	{
		foreach(var source in sources)
		{
			source.Stop();
		}
		sources.Clear();
	}
	
	public static bool IsSoundsEnabled()
	{
		return sounds_enabled;
	}
	
	public static bool IsMusicEnabled()
	{
		return music_enabled;
	} 

	/// <summary>
	/// Calling SetSoundsVolume with the stored volume mutes or restores the live sources. Disabling
	/// gives an applied volume of 0 while sounds_volume keeps its value, so enabling again brings
	/// back the old level.
	/// </summary>
	public static void EnableSounds(bool enable)
	{
		sounds_enabled = enable;
		SetSoundsVolume(sounds_volume);

		PlayerPrefs.SetInt("sounds_enabled", enable ? 1 : 0);
	}
	
	public static void EnableMusic(bool enable)
	{
		music_enabled = enable;
		SetMusicVolume(music_volume);

		PlayerPrefs.SetInt("music_enabled", enable ? 1 : 0);
	}
	
	public static void SetSoundsVolume(float volume = 1.0f)
	{
		sounds_volume = volume;
		// The applied volume is the stored volume times 1 when enabled and times 0 when disabled,
		// for example 0.6 gives 0.6 or 0. The raw volume is what gets saved, not the applied one.
		SetVolume(streams, sounds_volume * (sounds_enabled ? 1 : 0));

		PlayerPrefs.SetFloat("sounds_volume", volume);
	}
	
	public static void SetMusicVolume(float volume = 1.0f)
	{
		music_volume = volume;
		SetVolume(musics, music_volume * (music_enabled ? 1: 0));

		PlayerPrefs.SetFloat("music_volume", volume);
	}
	
	/// <summary>
	/// Pausing reaches every source whatever the flag says, but unpausing happens only when that
	/// kind is enabled. A disabled kind therefore stays paused after a resume.
	/// </summary>
	static void PauseSources(List<AudioSource> sources, bool pause, bool enabled)
	{
		foreach(var source in sources)
		{
			if (pause) {
				source.Pause ();
			} else if (enabled) {
				source.UnPause ();
			}


		}
	}

	public static void PauseStreams(bool pause)
	{
		PauseSources(streams, pause, sounds_enabled);
	}
	
	public static void PauseMusics(bool pause)
	{
		PauseSources(musics, pause, music_enabled);
	}
	
	public static void Pause(bool pause)
	{
		PauseStreams(pause);
		PauseMusics(pause);
	}
	

	static void SetVolume(List<AudioSource> sources, float volume)
	{
		foreach(var source in sources)
		{
			source.volume = volume;
		}
	}

	// STREAMS ---------- --------------- ------------- ---- --- -- -
	
	static void AddStream(AudioSource stream)
	{
		if(!ExistsStream(stream)) streams.Add(stream);
	}

	static bool ExistsStream(AudioSource stream)
	{
		return streams.Contains(stream);
	}

	static void RemoveStream(AudioSource stream)
	{
		if (ExistsStream(stream) == true)
		{
			streams.Remove(stream);
		}
	}


	/// <summary>
	/// With a null clip the source keeps the clip it already has. The volume is set before Play so
	/// the source starts at the applied level. Registering it afterward lets later volume and pause
	/// calls reach it.
	/// </summary>
	public static void PlayStream(AudioSource stream, AudioClip clip = null, bool loop = false)
	{
		if (clip != null)
		{
			stream.clip = clip;
		}
		stream.loop = loop;
		stream.volume = sounds_volume * (sounds_enabled ? 1 : 0);
		stream.Play();
		
		AddStream(stream);
	}
	
	public static void PauseStream(AudioSource stream)
	{
		// This only pauses. The source stays in the list, unlike with StopStream.
		stream.Pause();
	}
	
	public static void StopStream(AudioSource stream)
	{
		stream.Stop();
		RemoveStream(stream);
	}
	
	// MUSICS --------- --------- -------- ------ ------ -- - -- ---
	
	static void AddMusic(AudioSource stream)
	{
		if(!ExistsMusic(stream)) musics.Add(stream);
	}

	static bool ExistsMusic(AudioSource stream)
	{
		return musics.Contains(stream);
	}
	
	static void RemoveMusic(AudioSource stream)
	{
		if (ExistsMusic(stream) == true)
		{
			musics.Remove(stream);
		}
	}
	
	
	/// <summary>
	/// This mirrors PlayStream but uses the music list and the music settings, and it loops by
	/// default.
	/// </summary>
	public static void PlayMusic(AudioSource music, AudioClip clip = null, bool loop = true)
	{
		if (clip != null)
		{
			music.clip = clip;
		}
		music.volume = music_volume * (music_enabled ? 1 : 0);
		music.loop = loop;
		music.Play();
		
		AddMusic(music);
	}
	
	public static void PauseMusic(AudioSource music)
	{
		music.Pause();
	}
	
	public static void StopMusic(AudioSource music)
	{
		music.Stop();
		RemoveMusic(music);
	}
	
	// SOUNDS -------- ------- ---- ---- -- --  -
	
	public static void PlaySound(AudioClip clip, Vector3 point = new Vector3())
	{
		// One-shot clips are not tracked, so a later volume, pause or enable change doesn't reach
		// a clip that is already playing.
		if(sounds_enabled)
		{
			AudioSource.PlayClipAtPoint(clip, point, sounds_volume);
		}
	}
	

}
