/*
 * One language button in the home screen's language list. Init marks it as selected when its
 * trimmed code matches the saved language. Click marks it, switches the localization language and
 * runs the languages-back action. Marking returns the previously marked button to the scroll
 * content, moves a shared highlight circle onto this button and reparents the button under the
 * circle. The localization manager holds which button is marked.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SolraVio
{
    public class UILanguageFlag : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTrans;
        [SerializeField] private Image imgFlag;

        /// <summary>
        /// These public hidden fields are filled at runtime; languageCode must be set before Init,
        /// since Trim on a null string throws.
        /// </summary>
        [HideInInspector] public string languageCode;
        [HideInInspector] public Sprite picLangFlag;

        private MenuHandler menuHandler;
        private AudioWarehouse auWarehouse;
        private MenuStateHomeScreen.SceneObjSettings stateHome;
        private MyLocalizationManager myLocalizManager;

        public RectTransform RectTrans => rectTrans;
        public Image ImgFlag => imgFlag;

        [Inject]
        public void Construct(MenuHandler menuHandler, AudioWarehouse auWarehouse,
            MenuStateHomeScreen.SceneObjSettings stateHome, MyLocalizationManager myLocalizManager)
        {
            this.menuHandler = menuHandler;
            this.auWarehouse = auWarehouse;
            this.stateHome = stateHome;
            this.myLocalizManager = myLocalizManager;
        }

        public void Init()
        {
            languageCode = languageCode.Trim();

            if (DataPrefsSaver.instance.CurrLanguage == languageCode)
            {
                SetCircle();
            }
        }

        public void Click()
        {
            SetCircle();
            // The circle is moved before the language switch, so the highlight changes even though
            // the button stays a child of the circle.
            LanguageManager.Instance.ChangeLanguage(languageCode);

            MenuEventHomeScreen.OnBtnLanguagesBack();
        }

        private void SetCircle()
        {
            // The old button goes back under the scroll content, so only one button ever sits
            // inside the circle.
            if (myLocalizManager.SelectedUILangFlag != null)
            {
                myLocalizManager.SelectedUILangFlag.transform.SetParent(myLocalizManager.ScrollContent);
            }

            stateHome.CircleSelectedFlag.gameObject.SetActive(true);
            stateHome.CircleSelectedFlag.anchoredPosition = rectTrans.anchoredPosition;
            // SetParent keeps world position by default, so the button stays where it was on
            // screen after moving into the circle.
            transform.SetParent(stateHome.CircleSelectedFlag.transform);
            myLocalizManager.SelectedUILangFlag = this;
            myLocalizManager.SetBtnCurrLang(picLangFlag);
        }

        public class Factory : Factory<UILanguageFlag>
        {
        }
    }
}
