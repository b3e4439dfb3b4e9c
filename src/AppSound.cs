/*
 * Loads every BGM and SE clip through the zFoxSoundManager in Awake, then exposes itself through
 * the static instance. Each group is created and its SoundFolder set before that group's clips are
 * loaded. Update compares the loaded scene name every frame. When the scene changes, it reapplies
 * the saved volumes and starts the looping track for that scene, stopping the BGM group first.
 */
using System;
using UnityEngine;


public class AppSound : MonoBehaviour
{
	public int battleMusicIndex { get; set; }

	private void Awake()
	{
		// The manager is looked up by object name, so an object named "zFoxSoundManager" carrying
		// that component must exist when Awake runs.
		this.fm = GameObject.Find("zFoxSoundManager").GetComponent<zFoxSoundManager>();
		this.fm.CreateGroup("BGM");
		this.fm.SoundFolder = "Sounds/BGM/";
		this.BGM_TITLE = this.fm.LoadResourcesSound("BGM", "Title");
		// There are three battle tracks, so battleMusicIndex must stay between 0 and 2 or Update
		// will index past the array in GameMapScene.
		this.BGM_BATTLE = new AudioSource[3];
		this.BGM_BATTLE[0] = this.fm.LoadResourcesSound("BGM", "Battle00");
		this.BGM_BATTLE[1] = this.fm.LoadResourcesSound("BGM", "Battle01");
		this.BGM_BATTLE[2] = this.fm.LoadResourcesSound("BGM", "Battle02");
		this.fm.CreateGroup("SE");
		this.fm.SoundFolder = "Sounds/SE/";
		this.SE_OK = this.fm.LoadResourcesSound("SE", "SE_OK");
		this.SE_CANCEL = this.fm.LoadResourcesSound("SE", "SE_CANCEL");
		this.SE_IMPROPER = this.fm.LoadResourcesSound("SE", "SE_IMPROPER");
		this.SE_TURN_START = this.fm.LoadResourcesSound("SE", "SE_TURN_START");
		this.SE_VICTORY = this.fm.LoadResourcesSound("SE", "SE_VICTORY");
		this.SE_DEFEAT = this.fm.LoadResourcesSound("SE", "SE_DEFEAT");
		this.SE_MAGIC_SPOT = this.fm.LoadResourcesSound("SE", "SE_MAGIC_SPOT");
		this.SE_VANISH = this.fm.LoadResourcesSound("SE", "SE_VANISH");
		this.SE_HOLD_ON = this.fm.LoadResourcesSound("SE", "SE_HOLD_ON");
		this.SE_DAMAGE = this.fm.LoadResourcesSound("SE", "SE_DAMAGE");
		this.SE_SLASH01 = this.fm.LoadResourcesSound("SE", "SE_SLASH01");
		this.SE_GROWL01 = this.fm.LoadResourcesSound("SE", "SE_GROWL01");
		this.SE_EXPLOSION01 = this.fm.LoadResourcesSound("SE", "SE_EXPLOSION01");
		this.SE_EXPLOSION02 = this.fm.LoadResourcesSound("SE", "SE_EXPLOSION02");
		this.SE_WHOOSH01 = this.fm.LoadResourcesSound("SE", "SE_WHOOSH01");
		this.SE_SQUEAL01 = this.fm.LoadResourcesSound("SE", "SE_SQUEAL01");
		this.SE_SPELL01 = this.fm.LoadResourcesSound("SE", "SE_SPELL01");
		this.SE_SPELL02 = this.fm.LoadResourcesSound("SE", "SE_SPELL02");
		this.SE_THROW01 = this.fm.LoadResourcesSound("SE", "SE_THROW01");
		this.SE_HIT01 = this.fm.LoadResourcesSound("SE", "SE_HIT01");
		this.SE_BEAM01 = this.fm.LoadResourcesSound("SE", "SE_BEAM01");
		this.SE_GROAN01 = this.fm.LoadResourcesSound("SE", "SE_GROAN01");
		// The instance is published only after every clip has been loaded, and it stays null
		// before this Awake runs.
		AppSound.instance = this;
	}

	private void Update()
	{
		// The initial "non" differs from the loaded scene name, so the first frame normally runs
		// this block too.
		if (this.sceneName != Application.loadedLevelName)
		{
			this.sceneName = Application.loadedLevelName;
			this.SetBGMVolume();
			this.SetSEVolume();
			if (this.sceneName == "GameMapScene")
			{
				// The chosen battle track is left alone if it is already playing, which avoids
				// restarting it. Otherwise the whole BGM group is stopped first, so two tracks
				// never overlap.
				if (!this.BGM_BATTLE[this.battleMusicIndex].isPlaying)
				{
					this.fm.Stop("BGM");
					this.BGM_BATTLE[this.battleMusicIndex].loop = true;
					this.BGM_BATTLE[this.battleMusicIndex].Play();
				}
			}
			else if (this.sceneName == "MenuTitle" && !this.BGM_TITLE.isPlaying)
			{
				this.fm.Stop("BGM");
				this.BGM_TITLE.loop = true;
				this.BGM_TITLE.Play();
			}
		}
	}

	public void SetBGMVolume()
	{
		// The volume comes from the saved-data singleton, so a changed setting takes effect when
		// this is called or on the next scene change.
		this.fm.SetVolume("BGM", SavableSingleton<SaveData>.Instance.SoundBGMVolume);
	}

	public void SetSEVolume()
	{
		this.fm.SetVolume("SE", SavableSingleton<SaveData>.Instance.SoundSEVolume);
	}

	[NonSerialized]
	public zFoxSoundManager fm;

	[NonSerialized]
	public AudioSource BGM_TITLE;

	[NonSerialized]
	public AudioSource[] BGM_BATTLE;

	[NonSerialized]
	public AudioSource SE_OK;

	[NonSerialized]
	public AudioSource SE_CANCEL;

	[NonSerialized]
	public AudioSource SE_IMPROPER;

	[NonSerialized]
	public AudioSource SE_TURN_START;

	[NonSerialized]
	public AudioSource SE_VICTORY;

	[NonSerialized]
	public AudioSource SE_DEFEAT;

	[NonSerialized]
	public AudioSource SE_MAGIC_SPOT;

	[NonSerialized]
	public AudioSource SE_VANISH;

	[NonSerialized]
	public AudioSource SE_HOLD_ON;

	[NonSerialized]
	public AudioSource SE_DAMAGE;

	[NonSerialized]
	public AudioSource SE_SLASH01;

	[NonSerialized]
	public AudioSource SE_GROWL01;

	[NonSerialized]
	public AudioSource SE_EXPLOSION01;

	[NonSerialized]
	public AudioSource SE_EXPLOSION02;

	[NonSerialized]
	public AudioSource SE_WHOOSH01;

	[NonSerialized]
	public AudioSource SE_SQUEAL01;

	[NonSerialized]
	public AudioSource SE_SPELL01;

	[NonSerialized]
	public AudioSource SE_SPELL02;

	[NonSerialized]
	public AudioSource SE_THROW01;

	[NonSerialized]
	public AudioSource SE_HIT01;

	[NonSerialized]
	public AudioSource SE_BEAM01;

	[NonSerialized]
	public AudioSource SE_GROAN01;

	private string sceneName = "non";

	public static AppSound instance = null;
}
