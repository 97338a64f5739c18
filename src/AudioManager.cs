/*
 * All state is static, so the volumes, which start at 0.9, are shared across the game. The name of
 * the last music requested is kept until a stop clears it. No call here produces sound; each one
 * only writes a log line.
 */
using UnityEngine;

/// <summary>
/// Keeps the music and effect volumes and prints each sound it is asked to play.
/// </summary>
public static class AudioManager
{
	private static float _musicVolume = 0.9f;
	private static float _fxVolume = 0.9f;
	private static string _music;
	
	public static float GetMusicVolume()
	{
		return _musicVolume;
	}
	
	public static void SetMusicVolume(float volume)
	{
		_musicVolume = volume;
	}
	
	public static void SetFxVolume(float volume)
	{
		_fxVolume = volume;
	}
	
	public static void Play(string sound)
	{
		Debug.Log("AudioManager: play " + sound + " at volume " + _fxVolume);
	}
	
	public static void PlayMusic(string music, float volume, float fadeIn, float delay)
	{
		_music = music;
		Debug.Log("AudioManager: music " + music + " at volume " + volume);
	}
	
	public static void StopMusic()
	{
		Debug.Log("AudioManager: stop music " + _music);
		_music = null;
	}
	
	/// <summary>
	/// Clears the current music name as StopMusic does, but logs the fade time instead of the music
	/// name.
	/// </summary>
	public static void StopAll(float fadeOut)
	{
		Debug.Log("AudioManager: stop all over " + fadeOut + "s");
		_music = null;
	}
}
