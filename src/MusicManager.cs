/*
 * Plays the game's music and sounds by name: one looping source for the tracks, one for sounds.
 */
using UnityEngine;
using System;

public class MusicManager : Global<MusicManager> {

	public AudioClip[] Tracks, Sounds;

	/// <summary>
	/// One source for music, one for sounds; since PlaySound reuses its single source, a new sound
	/// cuts off the one playing.
	/// </summary>
	private AudioSource music, sound;

	public override void Awake(){
		base.Awake();
		music = gameObject.AddComponent<AudioSource>();
		sound = gameObject.AddComponent<AudioSource>();
	}

	public void PlayMusic(string name){
		// Asking for the track already playing does nothing, so it does not restart; a stopped one
		// is started again.
		if(music.isPlaying && music.clip != null && music.clip.name == name){
			return;
		}
		AudioClip clip = FindClip(Tracks, name);
		if(clip == null){
			return;
		}
		music.clip = clip;
		music.loop = true;
		music.Play();
	}

	public void PlaySound(string name, bool loop, float volume){
		AudioClip clip = FindClip(Sounds, name);
		if(clip == null){
			return;
		}
		sound.clip = clip;
		sound.loop = loop;
		sound.volume = volume;
		sound.Play();
	}

	private static AudioClip FindClip(AudioClip[] clips, string name){
		// A null array or no match gives null with a warning, and callers then play nothing; with
		// two clips of one name the first wins.
		AudioClip clip = clips == null ? null : Array.Find(clips, c => c != null && c.name == name);
		if(clip == null){
			Debug.LogWarningFormat("There is no clip with name {0}!", name);
		}
		return clip;
	}
}
