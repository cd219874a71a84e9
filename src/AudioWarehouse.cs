/*
 * Maps the UI and game sound enums to audio clip holders configured in Settings and passes them to
 * AudioPlayer for playback on an AudioSource the caller supplies. It also listens to the sound
 * toggle and pause button events and applies them to every AudioSource listed in SceneSettings,
 * muting or pausing them together. Zenject calls Initialize to subscribe to those static events
 * and Dispose to unsubscribe. The pairing matters because a static event keeps a reference to this
 * instance's handlers until they are removed.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Zenject;

namespace SolraVio {
	public class AudioWarehouse : IInitializable, IDisposable {
		
		/// <summary>
		/// ReturnUIClip has one case per member; a member added here without a matching case
		/// resolves to null, and PlayUISound then plays nothing.
		/// </summary>
		public enum UISoundTypes {
			simplePopUp2 = 0,
			simplePopUp3 = 1,
			goodIdea = 2,
			clockTick = 3,
			screenShot = 4
		}
        /// <summary>
        /// Each game sound maps to an array of variants, and one variant is picked at random on
        /// every play.
        /// </summary>
        public enum GameSoundTypes {
			jump = 0,
			fail = 1,
		}
		
		/// <summary>
		/// The private SerializeField fields are filled in the Unity inspector and exposed only
		/// through read-only properties.
		/// </summary>
		[Serializable]
		public class Settings {
			[SerializeField] private UISounds uiSounds;
			[SerializeField] private GameSounds gameSounds;

			public UISounds UISoundsObj { get { return this.uiSounds; } }
			public GameSounds GameSoundsObj { get { return this.gameSounds; } }
			

			[Serializable]
			public class UISounds {

				[SerializeField] private AudioClipHolder simplePopUp2;
				[SerializeField] private AudioClipHolder simplePopUp3;
				[SerializeField] private AudioClipHolder goodIdea;
				[SerializeField] private AudioClipHolder clockTick;
				[SerializeField] private AudioClipHolder screenShot;
				
				public AudioClipHolder SimplePopUp2 { get { return this.simplePopUp2; } }
				public AudioClipHolder SimplePopUp3 { get { return this.simplePopUp3; } }
				public AudioClipHolder GoodIdea { get { return this.goodIdea; } }
				public AudioClipHolder ClockTick { get { return this.clockTick; } }
				public AudioClipHolder ScreenShot { get { return this.screenShot; } }
			}

			[Serializable]
			public class GameSounds {

				/// <summary>
				/// These arrays hold interchangeable variants of a sound rather than a single clip.
				/// </summary>
				[SerializeField] private AudioClipHolder[] jump;
                [SerializeField] private AudioClipHolder[] fail;

				public AudioClipHolder[] Jump { get { return this.jump; } }
                public AudioClipHolder[] Fail { get { return this.fail; } }
            }
		}
		
		[Serializable]
		public class SceneSettings {
            
            /// <summary>
            /// Every source in this array is muted, paused and unpaused as a group by SoundOn and
            /// PausePlay.
            /// </summary>
            [SerializeField] private AudioSource[] auSources;

            public AudioSource[] AuSources { get { return auSources; } }
            
        }

		private readonly Settings settings;
        private readonly AudioPlayer auPlayer;
        private readonly SceneSettings scSettings;

        /// <summary>
        /// The constructor reads the length once, so SoundOn and PausePlay always loop over the
        /// array as it was at construction.
        /// </summary>
        private readonly int auSoucesLen;
        private readonly AudioSource[] auSources;

        public AudioWarehouse(Settings settings, AudioPlayer auPlayer, SceneSettings scSettings) {
            
            this.settings = settings;
            this.auPlayer = auPlayer;
            this.scSettings = scSettings;

            // AuSources is read immediately, so SceneSettings must already hold its array when
            // this object is constructed.
            this.auSources = scSettings.AuSources;
            this.auSoucesLen = auSources.Length;
        }

        public void Initialize() {
            
            BtnSoundController.OnBtnSoundClicked += SoundOn;
            BtnPauseCtrl.OnBtnPauseClicked += PausePlay;
		}

        public void Dispose() {
            BtnSoundController.OnBtnSoundClicked -= SoundOn;
            BtnPauseCtrl.OnBtnPauseClicked -= PausePlay;
        }
		
		// - Play sound
		// ||||||||||||||||||||||||||||||||||||||||||||||||||||||||
		public void PlayUISound(AudioSource auSource, UISoundTypes type) {

            AudioClipHolder clip = ReturnUIClip(type);
			if (clip == null) {
				return;
            }

            // The clock tick goes through AudioPlayer.Play, while every other UI sound goes
            // through PlayOneShot.
            if (type == UISoundTypes.clockTick) {
				auPlayer.Play(auSource, clip);
				return;
            }

            auPlayer.PlayOneShot(auSource, clip);
		}

        public void PlayGameSound(AudioSource auSource, GameSoundTypes type) {

            AudioClipHolder[] clips = ReturnGameClips(type);
            if (clips == null) {
                return;
            }
            // Each call picks one variant by an index from Tools.RandomInt over the range 0 to the
            // array length.
            auPlayer.PlayOneShot(auSource, clips[Tools.RandomInt(0, clips.Length)]);

        }
		
		// - Return clip
		// ||||||||||||||||||||||||||||||||||||||||||||||||||||||||
		private AudioClipHolder ReturnUIClip(UISoundTypes type) {
			
			switch(type) {

				case UISoundTypes.simplePopUp2:
					return settings.UISoundsObj.SimplePopUp2;
				case UISoundTypes.simplePopUp3:
					return settings.UISoundsObj.SimplePopUp3;
				case UISoundTypes.goodIdea:
					return settings.UISoundsObj.GoodIdea;
				case UISoundTypes.clockTick:
					return settings.UISoundsObj.ClockTick;
				case UISoundTypes.screenShot:
                    return settings.UISoundsObj.ScreenShot;
			}

			// This line is reached only for values outside the declared members, such as
			// (UISoundTypes)7.
			return null;
		}

        private AudioClipHolder[] ReturnGameClips(GameSoundTypes type) {

            switch (type) {

                case GameSoundTypes.jump:
                    return settings.GameSoundsObj.Jump;
				case GameSoundTypes.fail:
					return settings.GameSoundsObj.Fail;
			}

            return null;
        }
		
		// Other methodes
		// ||||||||||||||||||||||||||||||||||||||||||||||||||||||||
		private void SoundOn(bool isSoundOn) {
            // The mute flag is the inverse of the button state. A muted Unity AudioSource keeps
            // playing silently, so unmuting resumes at the current position.
            for (int i = 0; i < auSoucesLen; i++) {
                auSources[i].mute = !isSoundOn;
            }
		}

        private void PausePlay(bool isPause) {

            // Each source is paused or resumed individually. Sources that were not playing are
            // unaffected by UnPause.
            for (int i = 0; i < auSoucesLen; i++) {
                if(isPause) {
                    auSources[i].Pause();
                } else {
                    auSources[i].UnPause();
                }
            }
        }
		
	}
}
