/*
 * Toggles game pause from a button event. Initialize resets the button icon, subscribes
 * ClickBtnPause to MenuEvent.OnBtnPause and subscribes ResetBtnPause to GameEvent.OnGameOverFinal;
 * Dispose removes both handlers. Each click flips Time.timeScale between 1 and 0, swaps the
 * sprite, shows or hides the fade and the pause label, and broadcasts the new pause flag through
 * OnBtnPauseClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SolraVio
{
	public class BtnPauseCtrl : IInitializable, IDisposable
	{
		/// <summary>
		/// Starts as an empty lambda, so Invoke needs no null check even when nothing is listening.
		/// </summary>
		public static Action<bool> OnBtnPauseClicked = (isPause) => { };

		private readonly BtnPauseCtrl.SceneObjSettings scSettings;
		private readonly BtnPauseCtrl.Settings settings;
		private readonly MenuHandler menuHandler;
		private readonly MenuStateStart.SceneSettings menuStateStart;

		public BtnPauseCtrl(BtnPauseCtrl.SceneObjSettings scSettings, BtnPauseCtrl.Settings settings,
			MenuHandler menuHandler, MenuStateStart.SceneSettings menuStateStart)
		{
			this.scSettings = scSettings;
			this.settings = settings;
			this.menuHandler = menuHandler;
			this.menuStateStart = menuStateStart;
		}

		public void Initialize()
		{
			ResetBtnPause();
			GameEvent.OnGameOverFinal += ResetBtnPause;
			MenuEvent.OnBtnPause += ClickBtnPause;
		}

		public void Dispose()
		{
			GameEvent.OnGameOverFinal -= ResetBtnPause;
			MenuEvent.OnBtnPause -= ClickBtnPause;
		}

		private void ClickBtnPause()
		{
			// Any time scale other than exactly 1 takes the resume branch, so both 0 and a slowed
			// value are set back to 1.
			if (Time.timeScale == 1)
			{
				Time.timeScale = 0;
				scSettings.ImgBtnPause.sprite = settings.PicPlay;
				menuHandler.BackGroundFaded.SetActive(true);
				menuStateStart.LabelPause.SetActive(true);
				BtnPauseCtrl.OnBtnPauseClicked.Invoke(true);
			}
			else
			{
				Time.timeScale = 1;
				scSettings.ImgBtnPause.sprite = settings.PicPause;
				menuHandler.BackGroundFaded.SetActive(false);
				menuStateStart.LabelPause.SetActive(false);
				BtnPauseCtrl.OnBtnPauseClicked.Invoke(false);
			}
		}

		/// <summary>
		/// Only the sprite is reset here; Time.timeScale and the overlays keep whatever values they
		/// had.
		/// </summary>
		private void ResetBtnPause()
		{
			scSettings.ImgBtnPause.sprite = settings.PicPause;
		}

		[Serializable]
		public class SceneObjSettings
		{
			[SerializeField] private Image imgBtnPause;

			public Image ImgBtnPause
			{
				get { return imgBtnPause; }
			}
		}

		[Serializable]
		public class Settings
		{
			[SerializeField] private Sprite picPause;
			[SerializeField] private Sprite picPlay;

			public Sprite PicPause
			{
				get { return picPause; }
			}

			public Sprite PicPlay
			{
				get { return picPlay; }
			}
		}
	}
}
