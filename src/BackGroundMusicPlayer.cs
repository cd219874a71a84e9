/*
 * Plays a background music clip on one scene AudioSource as soon as Zenject initializes this
 * object. It then reacts to three static events: the sound button stops the music or restarts it,
 * the pause button pauses or resumes it, and the final game over event resumes it if it is not
 * playing. Dispose removes the same three handlers that Initialize adds.
 */
using System;
using UnityEngine;
using Zenject;

namespace SolraVio {
	
	public class BackGroundMusicPlayer : IInitializable, IDisposable {

		[Serializable]
		public class Settings {

			[SerializeField] private AudioClipHolder backGroundMusic;

			public AudioClipHolder BackGroundMusic { get { return this.backGroundMusic; } }

        }

        [Serializable]
        public class SceneObjSettings {
            
            [SerializeField] private AudioSource source;

            public AudioSource Source { get { return source; } }

        }
		
		private readonly Settings settings;
        private readonly SceneObjSettings scSettings;
		
		private readonly AudioPlayer auPlayer;

        private readonly AudioSource auSourceBack;

		public BackGroundMusicPlayer(Settings settings, SceneObjSettings scSettings, AudioPlayer auPlayer) {
            this.settings = settings;
            this.scSettings = scSettings;
			this.auPlayer = auPlayer;

            auSourceBack = scSettings.Source;
        }
		
		public void Initialize() {
            // The music starts before any handler is attached, so it is already playing when the
            // first button event arrives.
            auPlayer.Play(auSourceBack, settings.BackGroundMusic);

            BtnSoundController.OnBtnSoundClicked += ResponseBtnSound;
            BtnPauseCtrl.OnBtnPauseClicked += PausePlay;
            GameEvent.OnGameOverFinal += UnPauseMusic;
		}

        public void Dispose() {
            BtnSoundController.OnBtnSoundClicked -= ResponseBtnSound;
            BtnPauseCtrl.OnBtnPauseClicked -= PausePlay;
            GameEvent.OnGameOverFinal -= UnPauseMusic;
        }

		// Respond events
		// ||||||||||||||||||||||||||||||||||||||||||||||||||||||||
		private void ResponseBtnSound(bool isOn) {
			if(isOn) {
                // Turning sound back on calls Play from the beginning, because switching it off
                // used Stop rather than Pause, and Stop discards the playback position.
                auPlayer.Play(auSourceBack, settings.BackGroundMusic);
            } else {
                auSourceBack.Stop();
            }
		}

        private void PausePlay(bool isPause) {
            if (isPause) {
                auSourceBack.Pause();
            } else {
                auSourceBack.UnPause();
            }
        }

        private void UnPauseMusic() {
            // UnPause is only attempted when the source is silent, so a game over that arrives
            // while the game is paused brings the music back. scSettings.Source is the same object
            // as auSourceBack.
            if(!scSettings.Source.isPlaying) {
                scSettings.Source.UnPause();
            }
        }
	}
}
