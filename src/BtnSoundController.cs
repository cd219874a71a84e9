/*
 * Toggles the saved sound setting from a button. Initialize shows the icon that matches
 * DataPrefsSaver.instance.IsSoundOn and subscribes to MenuEvent.OnBtnSound, and Dispose
 * unsubscribes. Each click flips the setting and broadcasts the new value through
 * OnBtnSoundClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SolraVio
{
	public class BtnSoundController : IInitializable, IDisposable
	{
		/// <summary>
		/// The empty default handler keeps Invoke valid when there are no subscribers.
		/// </summary>
		public static Action<bool> OnBtnSoundClicked = (isOn) => { };

		readonly Settings settings;
		private readonly SceneObjSettings scSettings;
		private readonly AudioWarehouse auWarehouse;
		private readonly MenuHandler menuHandler;

		public BtnSoundController(SceneObjSettings scSettings, Settings settings, AudioWarehouse auWarehouse,
			MenuHandler menuHandler)
		{
			this.scSettings = scSettings;
			this.settings = settings;
			this.auWarehouse = auWarehouse;
			this.menuHandler = menuHandler;
		}

		public void Initialize()
		{
			scSettings.IconSound.sprite = DataPrefsSaver.instance.IsSoundOn ? settings.SoundOn : settings.SoundOff;
			MenuEvent.OnBtnSound += ClickBtnSound;
		}

		public void Dispose()
		{
			MenuEvent.OnBtnSound -= ClickBtnSound;
		}

		private void ClickBtnSound()
		{
			// The icon is picked from the value before the flip, so it already shows the new
			// state. For example, with sound on, the icon becomes SoundOff, the flag becomes false
			// and listeners receive false.
			scSettings.IconSound.sprite = DataPrefsSaver.instance.IsSoundOn ? settings.SoundOff : settings.SoundOn;
			DataPrefsSaver.instance.IsSoundOn = !DataPrefsSaver.instance.IsSoundOn;
			BtnSoundController.OnBtnSoundClicked.Invoke(DataPrefsSaver.instance.IsSoundOn);
		}

		[Serializable]
		public class SceneObjSettings
		{
			[SerializeField] private Image iconSound;

			public Image IconSound
			{
				get { return iconSound; }
			}
		}

		[Serializable]
		public class Settings
		{
			[SerializeField] private Sprite soundOn;
			[SerializeField] private Sprite soundOff;

			public Sprite SoundOn
			{
				get { return soundOn; }
			}

			public Sprite SoundOff
			{
				get { return soundOff; }
			}
		}
	}
}
