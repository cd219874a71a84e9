/*
 * Draws attention to the themes button when a locked theme can be afforded. CheckAndAnim scans the
 * theme list, toggles a warning sign and, on a match, starts two endless DOTween sequences that
 * rock and pulse the button. Stop clears the tweens and restores the scale saved by CheckAndAnim.
 * A click arriving through MenuEvent.OnBtnThemes plays a sound and switches the menu to the theme
 * screen.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SolraVio
{
	public class BtnTheme : IInitializable, IDisposable
	{
		[Serializable]
		public class Settings
		{
			[Tooltip("Duration of one animation loop of btnTheme")]
			[SerializeField] private float durAnim;

			[SerializeField]
			private float scaleraInAnim;

			[Range(-90f, 90f)]
			[SerializeField]
			private int angleInAnim;

			public float DurAnim
			{
				get { return durAnim; }
			}

			public float ScalerInAnim
			{
				get { return scaleraInAnim; }
			}

			public int AngleInAnim
			{
				get { return angleInAnim; }
			}
		}

		private readonly Settings settings;
		private readonly MenuHandler menuHandler;
		private readonly AudioWarehouse auWarehouse;
		private readonly UIThemesSpawner uiThemeSpawner;

		private Vector3 initScale;
		private Transform btnTheme;

		private Sequence seqScale = DOTween.Sequence();
		private Sequence seqAngles = DOTween.Sequence();

		public BtnTheme(MenuHandler menuHandler, AudioWarehouse auWarehouse, UIThemesSpawner uiThemeSpawner,
			Settings settings)
		{
			this.settings = settings;
			this.menuHandler = menuHandler;
			this.auWarehouse = auWarehouse;
			this.uiThemeSpawner = uiThemeSpawner;
		}

		public void Initialize()
		{
			MenuEvent.OnBtnThemes += ClickBtnTheme;
		}

		public void Dispose()
		{
			MenuEvent.OnBtnThemes -= ClickBtnTheme;
			ResetBtn();
		}

		/// <summary>
		/// DOTween.Clear kills every active tween, not only this button's, before the scale and
		/// rotation are put back.
		/// </summary>
		public void Stop()
		{
			DOTween.Clear();
			ResetBtn();
		}

		public void CheckAndAnim(GameObject warningSign, Transform btn, Vector3 initScale)
		{
			this.initScale = initScale;
			btnTheme = btn;

			bool isOneOfThemesAvailable = false;

			foreach (UITheme theme in uiThemeSpawner.ListUIThemes)
			{
				// Only the first theme that is still locked and affordable matters; one match is
				// enough to show the sign and start the animation.
				if (!theme.IsThemeUnlock && theme.CanAfford)
				{
					warningSign.SetActive(true);
					isOneOfThemesAvailable = true;
					BtnsAnimation(btn, initScale);
					break;
				}
			}

			if (!isOneOfThemesAvailable)
			{
				warningSign.SetActive(false);
			}
		}

		private void BtnsAnimation(Transform trans, Vector3 initScale)
		{
			seqScale = DOTween.Sequence();
			seqAngles = DOTween.Sequence();

			int angle = settings.AngleInAnim;
			// Pre-tilts the button to +angle so that the first rotation swings it through to
			// -angle. With an angle of 15, the button rocks between 15 and -15 degrees, taking
			// DurAnim for each swing.
			trans.SetAngleZ(angle);

			Vector3 angles1 = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y, -angle);
			Vector3 angles2 = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y, angle);
			// Only x and y grow. With scale (1,1,1), a factor of 1.2 and a duration of 0.5, the
			// button reaches (1.2,1.2,1) in 0.5 s and returns to its size in another 0.5 s.
			Vector3 bigScale = new Vector3(initScale.x * settings.ScalerInAnim, initScale.y * settings.ScalerInAnim,
				initScale.z);
			Vector3 smallScale = new Vector3(initScale.x, initScale.y, initScale.z);

			float durAnim = settings.DurAnim;

			seqAngles.Append(trans.DOLocalRotate(angles1, durAnim));
			seqAngles.Append(trans.DOLocalRotate(angles2, durAnim));
			// A loop count of -1 repeats the sequence without end until the tweens are killed.
			seqAngles.SetLoops(-1);

			seqScale.Append(trans.DOScale(bigScale, durAnim));
			seqScale.Append(trans.DOScale(smallScale, durAnim));
			seqScale.SetLoops(-1);
		}

		private void ClickBtnTheme()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);
			menuHandler.ChangeState(MenuStates.ThemeShow);
		}

		private void ResetBtn()
		{
			// btnTheme stays null until CheckAndAnim has run, so in that case there is nothing to
			// restore.
			if (btnTheme == null)
				return;
			btnTheme.localScale = initScale;
			// The rotation goes to zero rather than to the angle the button had before the
			// animation.
			btnTheme.localEulerAngles = Vector3.zero;
		}
	}
}
