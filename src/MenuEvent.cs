/*
 * Bridges UI button clicks to static events. Each public Btn method is meant to be wired to a
 * button and raises the matching static Action, so listeners subscribe to the fields without
 * holding a reference to this component. The empty default delegates make a click with no
 * listeners harmless.
 */
using System;
using UnityEngine;

namespace SolraVio
{
    public class MenuEvent : MonoBehaviour
    {
        #region ButtonsEvent
        public static Action OnBtnClose = delegate { };
		public static Action OnGetCoins = delegate {  };

		public static Action OnBtnSound = delegate {  };
        public static Action OnRateUsYes = delegate {  };
        public static Action OnRateUsNo = delegate {  };
        public static Action OnBtnRewVideoOK = delegate {  };
        public static Action OnBtnRewVideo4Coins = delegate {  };



		#endregion
		
		/// <summary>
		/// ThemesController subscribes its SetTheme to this, which looks the name up
		/// case-insensitively among the loaded themes.
		/// </summary>
		public static Action<string> OnThemeChange = delegate (string themeName) {  };//cal in solraVio\themes\themesController
		public static Action<UIFlagTheme> onFlagSelect = delegate (UIFlagTheme flag) {  };

		public static Action OnBtnGoShopFromCarrotsOut = delegate {  };
		public static Action OnBtnPause = delegate {  };
		public static Action OnBtnThemes = delegate {  };



	public void BtnGoShopFromCarrotsOut()
		{
			OnBtnGoShopFromCarrotsOut();
		}

		public void BtnClose()
		{
			// Invoke here behaves the same as the direct delegate calls in the other methods.
			OnBtnClose.Invoke();
		}

		public void BtnGetCoins() {
			OnGetCoins();
		}


	public void BtnSound()
		{
			OnBtnSound();
		}

		public void BtnCoins4RewVideo()
		{
			OnBtnRewVideo4Coins();
		}

		public void BtnRateUsYes()
		{
			OnRateUsYes();
		}

		public void BtnRateUsNo()
		{
			OnRateUsNo();
		}

		public void BtnRewVideoOK()
		{
			OnBtnRewVideoOK();
		}

		public void BtnPause()
		{
			OnBtnPause();
		}

		public void BtnThemes()
		{
			OnBtnThemes();
		}

	}
}
