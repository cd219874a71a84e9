/*
 * One flag button in the theme menu, configured by the spawner through its setters and backed by
 * saved unlock, selection and coin data. Init draws it from that data. The selected flag gets a
 * checked box, and premium users get every flag unlocked. Other unlocked flags show an unchecked
 * box, and locked ones show a price coloured by affordability. FlagClick selects an owned flag,
 * buys an affordable one, or plays a denied sound. The selected button is shared through the theme
 * settings, so selecting one flag unchecks the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SolraVio
{
    public class UIFlagTheme : MonoBehaviour
    {
        [SerializeField] private int flagId;
        [SerializeField] private int flagPrice;
        [SerializeField] private RectTransform rectTrans;
        [SerializeField] private Image flagSign;
        [SerializeField] private Text txtCoin;
        [SerializeField] private Image imgCheckBox;
        [SerializeField] private GameObject coinObj;
        [SerializeField] private AnimationClip flagAnim;

        private MenuStateTheme.Settings themeSettings;
        private AudioPlayer auPlayer;
        private MenuHandler menuHandler;
        private MenuHandler.MenuSettings menuHandlerSett;
        private SignalFlagBuy signalFlagBuy;

        public float ScrollBarValue { get; set; }
        public RectTransform RectTrans => rectTrans;
        public Text TxtCoin => txtCoin;
        public Image FlagSign => flagSign;
        /// <summary>
        /// The spawner uses these write-only setters on a newly created button before its Start
        /// runs Init.
        /// </summary>
        public int SetFlagId { set => flagId = value; }
        public int GetFlagId => flagId;
        public int SetFlagPrice { set => flagPrice = value; }
        private int GetFlagPrice => flagPrice;
        public AnimationClip SetFlagAnim { set => flagAnim = value; }
        public AnimationClip GetFlagAnim => flagAnim;

        /// <summary>
        /// These three are read from saved data on every access, so they reflect changes made by
        /// other buttons or purchases.
        /// </summary>
        private bool isFlagUnlock => DataPrefsSaver.instance.GetIsFlagUnlock(flagId);
        private bool isFlagSelected => DataPrefsSaver.instance.FlagIdSelected == flagId;
        private bool CanAfford => DataPrefsSaver.instance.CoinsCount >= flagPrice;

        [Inject]
        public void Construct(MenuStateTheme.Settings themeSettings, AudioPlayer auPlayer,
            MenuHandler.MenuSettings menuHandlerSett, MenuHandler menuHandler, SignalFlagBuy signalFlagBuy)
        {
            this.themeSettings = themeSettings;
            this.auPlayer = auPlayer;
            this.menuHandler = menuHandler;
            this.menuHandlerSett = menuHandlerSett;
            this.signalFlagBuy = signalFlagBuy;
        }

        private void Start()
        {
            Init();
        }

        public void Init()
        {
            // Concatenating with string.Empty turns the price into text; this runs before any
            // branch, so the label is always filled.
            txtCoin.text = string.Empty + flagPrice;

            // A selected flag returns here before the premium branch, so this path does not write
            // its unlock flag.
            if (isFlagSelected)
            {
                SelectCurrFlag();
                return;
            }
            
            // For premium users the unlock is written into saved data for this id, so later
            // isFlagUnlock checks see it as unlocked.
            if (DataPrefsSaver.instance.IsBunnyPremium)
            {
                DataPrefsSaver.instance.SetIsFlagUnlock(flagId, true);
                UnlockFlag();
                return;
            }

            if (isFlagUnlock)
            {
                UnlockFlag();
            }
            else
            {
                coinObj.SetActive(true);
                imgCheckBox.gameObject.SetActive(false);
                // Affordability is read only when Init runs, so the colour does not update on its
                // own when coins change later.
                if (CanAfford)
                {
                    txtCoin.color = themeSettings.ColCoinsAfford;
                }
                else
                {
                    txtCoin.color = themeSettings.ColCoinsNoAfford;
                }
            }
        }

        /// <summary>
        /// Clears the saved unlock for this id and shows the price again; the checkbox sprite and
        /// the shared selection are left as they are.
        /// </summary>
        public void Reset()
        {
            LockFlag();
        }

        /// <summary>
        /// Clicking an owned flag that is already selected does nothing and plays no sound.
        /// </summary>
        public void FlagClick()
        {
            if (isFlagUnlock)
            {
                if (!isFlagSelected)
                {
                    SelectCurrFlag();
                    auPlayer.PlayOneShot(menuHandler.AuSource, themeSettings.ClipFlagSelect);
                }
            }
            else if (CanAfford)
            {
                // For example, with 250 coins and a price of 100, the balance becomes 150 before
                // the flag is selected and the buy signal fires.
                DataPrefsSaver.instance.CoinsCount -= flagPrice;
                SelectCurrFlag();
                auPlayer.PlayOneShot(menuHandler.AuSource, themeSettings.ClipFlagBuy);
                signalFlagBuy.Fire();
            }
            else
            {
                auPlayer.PlayOneShot(menuHandler.AuSource, themeSettings.ClipFlagDenied);
            }
        }

        private void SelectCurrFlag()
        {
            coinObj.SetActive(false);
            imgCheckBox.gameObject.SetActive(true);
            imgCheckBox.sprite = themeSettings.CheckBoxOn;
            // Only the previous button's sprite is switched off; its checkbox stays visible, which
            // matches an unlocked flag.
            if (themeSettings.SelectedUIFlag != null && themeSettings.SelectedUIFlag != this)
            {
                themeSettings.SelectedUIFlag.imgCheckBox.sprite = themeSettings.CheckBoxOff;
            }

            themeSettings.SelectedUIFlag = this;
            // The selection is saved by passing this component itself to the saver.
            DataPrefsSaver.instance.SelectFlag(this);
        }

        private void UnlockFlag()
        {
            coinObj.SetActive(false);
            imgCheckBox.gameObject.SetActive(true);
            // The sprite is left alone on the selected flag, so this never clears a checked box.
            if (!isFlagSelected)
            {
                imgCheckBox.sprite = themeSettings.CheckBoxOff;
            }
        }

        /// <summary>
        /// Clears the saved unlock for this id, then shows the coin price and hides the checkbox.
        /// </summary>
        private void LockFlag()
        {
            DataPrefsSaver.instance.SetIsFlagUnlock(flagId, false);
            coinObj.SetActive(true);
            imgCheckBox.gameObject.SetActive(false);
        }

        /// <summary>
        /// Zenject factory that the spawner uses to create these buttons.
        /// </summary>
        public class Factory : Factory<UIFlagTheme> { }
    }
}
