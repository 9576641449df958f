/*
 * Plays audio through a pool of AudioSource objects cloned from one prefab. PLAY_CLIP takes a
 * source from the free queue, or clones a new one when that queue is empty, sets its volume from
 * its base, category and master levels, and adds it to the playing queue. Every half second
 * MANAGE_AUDIOSOURCES looks at the head of the playing queue. It returns a finished source to the
 * free queue after RESET, or moves a source that is still playing to the back. The slider handlers
 * store new levels in STGS and reapply them to playing sources.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization ;
using System.Collections.Generic;

public class SND : MonoBehaviour {
	
	/// <summary>
	/// Category codes index mAudioCategoryVolumes, so a new category needs an entry there too.
	/// </summary>
	public const int AUDIOCAT_SFX 		= 0;
	public const int AUDIOCAT_AMBIENCE 	= 1;
	public const int AUDIOCAT_MUSIC 	= 2;
	
	
	//managed audiosource objects for MUSIC / AMBIENCE / SFX playback
	public static Queue<AudioSourceExt> mFreeAudioSourcePoolX 			= new Queue<AudioSourceExt>();
	/// <summary>
	/// Round-robin queue of sources handed out by PLAY_CLIP. Looping sources never stop, so they
	/// keep cycling through it.
	/// </summary>
	public static Queue<AudioSourceExt> mPlayingAudioSourcesX 			= new Queue<AudioSourceExt>();
	
	//the main audiosource prefab, used as a base for all other instantiated audiosources
	private static GameObject mAudioSourceBaseObject;
	//where free audiosources are initially stored
	private static GameObject mFreeAudioSourceHolderOBJ;
	private float mAudioSourceManage_lastTime 		= 0;
	private int mInitAudioSourceNumber 				= 20; //initial free_pool size
	private float mAudioSourceManage_interval 		= 0.5f;
	private static float mMasterVolume 				= 1.0f;
	private static float[] mAudioCategoryVolumes = {1.0f, 1.0f, 1.0f};
	
	
	void Awake () {
	}
	
	void Start () {
		// Order matters: the holder must be found and the prefab loaded before any source is
		// cloned, and the ambience starts only once the pool exists.
		INITIALISE_GENERAL_OBJECT_REFERENCES();
		INITIALISE_FREE_AUDIO_SOURCE_POOL();
		PLAY_MUSIC();
	}
	
	void Update () {
		if (Time.time - mAudioSourceManage_lastTime > mAudioSourceManage_interval) {
			MANAGE_AUDIOSOURCES();
		}
	}

	void INITIALISE_GENERAL_OBJECT_REFERENCES () {
		//initialise system's free audiosource group object reference
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			if (child.name == "FreeAudioSourcePool") {
				mFreeAudioSourceHolderOBJ = child.gameObject;
			}
		}
		if (mFreeAudioSourceHolderOBJ != null) {
			DontDestroyOnLoad(mFreeAudioSourceHolderOBJ.transform.gameObject);
		}
	}

	void PLAY_MUSIC () {
		// The ambience plays through the pool and loops for as long as the game runs.
		PLAY_CLIP(RES.mAmbience_wind_chimes_1, 1.0f, AUDIOCAT_AMBIENCE).mAudioSource.loop = true;
	}
	
	/// <summary>
	/// Volume is base × category × master, so 0.8 × 0.5 × 1.0 gives 0.4. The returned struct is a
	/// copy, so changing its fields does not reach the queued entry, though changes to its
	/// AudioSource do, as PLAY_MUSIC does with loop.
	/// </summary>
	public static AudioSourceExt PLAY_CLIP (AudioClip audioClip, float volume, int audioCategory = AUDIOCAT_SFX) {
		AudioSourceExt audioSourceX = GET_AUDIOSOURCEX();
		audioSourceX.mAudioSource.clip = audioClip;
		audioSourceX.mAudioCategory = audioCategory;
		audioSourceX.mBaseVolume = volume;
		
		audioSourceX.mAudioSource.volume = audioSourceX.mBaseVolume *
			mAudioCategoryVolumes[audioCategory] * mMasterVolume;
		
		// Ambience and music bypass AudioListener.volume, which the handlers below set to SFX ×
		// master.
		if (audioCategory != AUDIOCAT_SFX) {
			audioSourceX.mAudioSource.ignoreListenerVolume = true;
		}
		
		audioSourceX.mAudioSource.Play();
		mPlayingAudioSourcesX.Enqueue(audioSourceX);
		return audioSourceX;
	}
	
	public static AudioSourceExt GET_AUDIOSOURCEX () {
		if (mFreeAudioSourcePoolX.Count == 0) {
			// An empty free queue makes the pool grow instead of failing; the pool has no cap.
			return INSTANTIATE_AUDIOSOURCEX();
		}
		return mFreeAudioSourcePoolX.Dequeue();
	}
	
	public static AudioSourceExt INSTANTIATE_AUDIOSOURCEX () {
		GameObject builtObj = Object.Instantiate(mAudioSourceBaseObject, Vector3.zero, Quaternion.identity) as GameObject;
		builtObj.transform.parent = mFreeAudioSourceHolderOBJ.transform;
		return new AudioSourceExt(builtObj.GetComponent<AudioSource>());
	}
	
	void MANAGE_AUDIOSOURCES () {
		mAudioSourceManage_lastTime = Time.time;
		if (mPlayingAudioSourcesX.Count == 0) {
			return;
		}
		// Only the head is checked on each pass. With 20 sources playing, a stopped one can wait
		// up to 20 passes, about 10 s at the 0.5 s interval, before it is reclaimed.
		if (!mPlayingAudioSourcesX.Peek().mAudioSource.isPlaying) {
			AudioSourceExt returningSourceX = mPlayingAudioSourcesX.Dequeue();
			// RESET works on the dequeued copy, and its return value is what goes back into the
			// pool.
			mFreeAudioSourcePoolX.Enqueue(returningSourceX.RESET());
		}
		else if (mPlayingAudioSourcesX.Count > 1) {
			mPlayingAudioSourcesX.Enqueue(mPlayingAudioSourcesX.Dequeue());
		}
	}
	
	void INITIALISE_FREE_AUDIO_SOURCE_POOL () {
		mAudioSourceBaseObject = Resources.Load("Audio/AudioSourcePrefab", typeof(GameObject)) as GameObject;
		for (int ci = 0; ci < mInitAudioSourceNumber; ci++) {
			mFreeAudioSourcePoolX.Enqueue(INSTANTIATE_AUDIOSOURCEX());
		}
	}

	void ON_MASTER_VOLUME_SLIDER_CHANGE (float sliderVolume) {
		STGS.VolumeMaster = sliderVolume;
		mMasterVolume = sliderVolume;
		// A master change reaches SFX only through the listener volume. Ambience and music sources
		// ignore the listener, so they are rescaled one by one.
		AudioListener.volume = mAudioCategoryVolumes[SND.AUDIOCAT_SFX] * mMasterVolume;
		foreach (AudioSourceExt audioSourceX in mPlayingAudioSourcesX) {
			if (audioSourceX.mAudioCategory == SND.AUDIOCAT_AMBIENCE ||
			audioSourceX.mAudioCategory == SND.AUDIOCAT_MUSIC) {
				audioSourceX.mAudioSource.volume = audioSourceX.mBaseVolume * 
					mAudioCategoryVolumes[audioSourceX.mAudioCategory] * mMasterVolume;
			}
		}
	}

	void ON_SFX_VOLUME_SLIDER_CHANGE (float sliderVolume) {
		STGS.VolumeSFX = sliderVolume;
		mAudioCategoryVolumes[SND.AUDIOCAT_SFX] = sliderVolume;
		// SFX sources keep their own volume; only the listener volume changes.
		AudioListener.volume = mAudioCategoryVolumes[SND.AUDIOCAT_SFX] * mMasterVolume;
	}

	void ON_AMBIENCE_VOLUME_SLIDER_CHANGE (float sliderVolume) {
		STGS.VolumeAmbience = sliderVolume;
		mAudioCategoryVolumes[SND.AUDIOCAT_AMBIENCE] = sliderVolume;
		foreach (AudioSourceExt audioSourceX in mPlayingAudioSourcesX) {
			if (audioSourceX.mAudioCategory == SND.AUDIOCAT_AMBIENCE) {
				audioSourceX.mAudioSource.volume = audioSourceX.mBaseVolume * 
					mAudioCategoryVolumes[SND.AUDIOCAT_AMBIENCE] * mMasterVolume;
			}
		}
	}

	void ON_MUSIC_VOLUME_SLIDER_CHANGE (float sliderVolume) {
		STGS.VolumeMusic = sliderVolume;
		mAudioCategoryVolumes[SND.AUDIOCAT_MUSIC] = sliderVolume;
		foreach (AudioSourceExt audioSourceX in mPlayingAudioSourcesX) {
			if (audioSourceX.mAudioCategory == SND.AUDIOCAT_MUSIC) {
				audioSourceX.mAudioSource.volume = audioSourceX.mBaseVolume * 
					mAudioCategoryVolumes[SND.AUDIOCAT_MUSIC] * mMasterVolume;
			}
		}
	}
}


public struct AudioSourceExt {
	
	public AudioSource mAudioSource;
	public float mBaseVolume;
	public int mAudioCategory;
	
	public AudioSourceExt (AudioSource audioSource) {
		mAudioSource = audioSource;
		mBaseVolume = 1.0f;
		mAudioCategory = SND.AUDIOCAT_SFX;
	}

	public AudioSourceExt (AudioSource audioSource, float defaultVolume, int audioCategory) {
		mAudioSource = audioSource;
		mBaseVolume = defaultVolume;
		mAudioCategory = audioCategory;
	}
	
	/// <summary>
	/// Restores the source settings and the struct fields. Because the struct is a copy, callers
	/// must use the returned value to keep the reset fields.
	/// </summary>
	public AudioSourceExt RESET () {
		mBaseVolume = 1.0f;
		mAudioCategory = SND.AUDIOCAT_SFX;
		mAudioSource.Stop();
		mAudioSource.volume = 1.0f;
		mAudioSource.pitch = 1.0f;
		mAudioSource.time = 0f;
		mAudioSource.timeSamples = 0;
		mAudioSource.clip = null;
		mAudioSource.loop = false;
		mAudioSource.ignoreListenerVolume = false;
		mAudioSource.playOnAwake = true;
		mAudioSource.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
		mAudioSource.panLevel = 0f;
		mAudioSource.bypassEffects = false;
		mAudioSource.dopplerLevel = 1f;
		mAudioSource.spread = 0f;
		mAudioSource.priority = 128;
		mAudioSource.mute = false;
		mAudioSource.minDistance = 1f;
		mAudioSource.maxDistance = 500f;
		mAudioSource.pan = 0f;
		mAudioSource.rolloffMode = AudioRolloffMode.Linear;
		return this;
	}
	
}
