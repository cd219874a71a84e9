// The host's scene, its menus: the canvas with every menu state's panel, the button relays named
// after their classes, the UI prefabs the factories copy, the store and the popup.
using System.Linq;
using Cyvalin.PopUp;
using UnityEngine;
using UnityEngine.UI;
using static SolraVio.Host.Wiring;

namespace SolraVio.Host
{
    public sealed partial class Game
    {
        /// <summary>
        /// These fields are set here and read by BuildWorld, which therefore runs after BuildMenus.
        /// The clock image, level label, record rabbit and both audio sources go into the game
        /// installer's settings.
        /// </summary>
        Image imgClock;
        Text labelLevel;
        GameObject newRecord;
        AudioSource menuAudio, clockAudio;

        MenuInstaller.MenuSettings BuildMenus()
        {
            // Kept on the Canvas property for Screen, which lists the canvas's direct children as
            // panels.
            Canvas = UI("Canvas", root).transform;
            var c = Canvas;
            // This AudioSource child of the canvas is left out of Screen's panel list because of
            // that component.
            menuAudio = Obj("MenuAudio", c, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>();
            // UI's third argument sets the starting state: panels made with false stay hidden
            // until a menu state turns them on.
            var fade = UI("BackGroundFade", c, false);
            var violet = UI("BackVioletCarr", c, false);

            var inGame = UI("PanelInGame", c, false).transform;
            var txtGameState = Txt("TxtGameState", inGame);
            // TxtGameState starts hidden, while the level label next to it shows.
            txtGameState.gameObject.SetActive(false);
            labelLevel = Txt("LabelLevel", inGame, "Level");
            // Two Font objects that carry only a name. English texts default to Latin, and Russian
            // ones switch to Cyrillic.
            var latin = new Font { name = "Latin" };
            var cyrillic = new Font { name = "Cyrillic" };
            // Every language gets the same size 40, scale 1 and 400 by 80 box; only the font
            // differs.
            LocalFont.LanguageFont FontFor(LanguageCode code, Font font) =>
                New<LocalFont.LanguageFont>(new { langCode = code, font, fontSize = 40, scale = new Vector2(1, 1), rectSize = new Vector2(400, 80) });
            foreach (var text in new[] { txtGameState, labelLevel })
                Add<LocalFont>(text.gameObject, new { languageDefault = FontFor(LanguageCode.en, latin), languageImgs = new[] { FontFor(LanguageCode.ru, cyrillic) } });
            LocalSwitcher.LanguageSwitch SwitchFor(LanguageCode code, float x, TextAnchor txtAlign) =>
                New<LocalSwitcher.LanguageSwitch>(new { langCode = code, anchorPos = new Vector2(x, 280), txtAlign });
            // The level label's anchor x per language: English at -60, German at -90 and Russian
            // at -100, all at height 280 and aligned middle right.
            Add<LocalSwitcher>(labelLevel.gameObject, new
            {
                languageDefault = SwitchFor(LanguageCode.en, -60, TextAnchor.MiddleRight),
                languageSwitch = new[] { SwitchFor(LanguageCode.de, -90, TextAnchor.MiddleRight), SwitchFor(LanguageCode.ru, -100, TextAnchor.MiddleRight) }
            });
            var txtLevelNumb = Txt("TxtLevelNumb", inGame, "1");
            var clockHolder = UI("ClockHolder", inGame);
            var clock = UI("Clock", clockHolder.transform);
            clock.AddComponent<Animator>();
            imgClock = Img("ImgClock", clock.transform);
            var indicator = Img("Indicator", clock.transform);
            indicator.gameObject.AddComponent<Animator>();
            clockAudio = Obj("ClockAudio", clockHolder.transform, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>();
            // The close button starts hidden, while the pause image shows from the start.
            var btnClose = UI("BtnClose", inGame, false);
            var imgBtnPause = Img("BtnPause", inGame);
            var labelPause = Txt("LabelPause", inGame, "Pause").gameObject;
            labelPause.SetActive(false);

            var home = UI("HomeScreen", c, false).transform;
            Txt("LabelCoins", home, "Coins");
            var btnTheme = UI("BtnTheme", home).transform;
            var warningSign = UI("WarningSign", btnTheme, false);
            var iconSound = Img("IconSound", home);
            var imgBtnCurrLang = Img("BtnCurrLang", home);
            var title = Img("ImgTitle", home);
            // The title has one sprite per language, named Title_en, Title_de and Title_ru.
            Add<LocalImage>(title.gameObject, new
            {
                languageImgs = new[] { LanguageCode.en, LanguageCode.de, LanguageCode.ru }
                    .Select(code => New<LocalImage.LanguageImage>(new { langCode = code, pic = Pic("Title_" + code) })).ToArray()
            });
            // UI always builds objects with a RectTransform, so these casts hold.
            var baseLine = (RectTransform)UI("PanelBaseLine", home).transform;
            var scrollContent = (RectTransform)UI("ScrollContent", baseLine).transform;
            var circle = (RectTransform)UI("CircleSelectedFlag", baseLine, false).transform;

            var gameOver = UI("GameOver", c, false).transform;
            var likeOnFB = UI("PanelLikeOnFB", gameOver, false);
            var additBtns = UI("PanelAdditBtns", gameOver, false);
            var btnThemeGameOver = UI("BtnThemeGameOver", gameOver).transform;

            var themes = UI("Themes", c, false).transform;
            var shop = UI("Shop", c, false).transform;
            var carrotWillBe = UI("PanelCarrotWillBe", shop, false);
            var revive = UI("ReviveVideo", c, false).transform;
            var tutorial = UI("Tutorial", c, false).transform;
            var outOfCarrots = UI("OutOfCarrots", c, false).transform;
            var test = UI("Test", c, false).transform;

            // The record rabbit stays active. BuildWorld hands its Animator, Image and
            // RectTransform to NewRecordChecker.
            newRecord = Img("NewRecordRabbit", c).gameObject;
            newRecord.AddComponent<Animator>();
            // PopupView stays active while its panel starts hidden. PopupPanel is its first child,
            // which is the child Screen checks to tell whether the popup is shown.
            var popup = UI("PopupView", c);
            var popupPanel = UI("PopupPanel", popup.transform, false).transform;
            Add<PopupView>(popup, new { panel = popupPanel.gameObject, txtTitle = Txt("TxtTitle", popupPanel), txtMessage = Txt("TxtMessage", popupPanel), txtButton = Txt("TxtButton", popupPanel) });
            // Purchaser sits under the scene root rather than the canvas. Its premium purchase
            // carries one id per store and a value of 1.
            var purchaser = Add<Purchaser>(Obj("Purchaser", root), new
            {
                isTestMode = false,
                purBunnyPremium = New<Purchaser.Purchase>(new { idIOS = "bunny.premium", idAndroid = "com.example.solravio.premium", value = 1 })
            });

            GameObject menuEvent = null;
            // Each relay object is named after its class and carries that component, so a click
            // target starting with the class name reaches it through GameObject.Find once root is
            // active. Only the MenuEvent object goes into the settings.
            foreach (var relay in new[] { typeof(MenuEvent), typeof(MenuEventHomeScreen), typeof(MenuEventGameOver), typeof(MenuEventShop),
                typeof(MenuEventRevive), typeof(MenuEventThemes), typeof(MenuEventTest) })
            {
                var go = Obj(relay.Name, root, 0, 0, relay);
                if (relay == typeof(MenuEvent)) menuEvent = go;
            }
            // Shared: the menu handler and the themes spawner both receive this same content
            // transform.
            var themesContent = (RectTransform)UI("ThemesContent", themes).transform;

            // Panels and texts written inline below are created while this object is built, in the
            // order written, each under the parent named in its call.
            return New<MenuInstaller.MenuSettings>(new
            {
                MenuEvent = menuEvent,
                menu = New<MenuHandler.SceneObjSettings>(new
                {
                    menuAudioSrc = menuAudio, panelInGame = inGame.gameObject, backGroundFade = fade, backVioletCarr = violet, btnClose,
                    txtGameState, txtLevel = labelLevel, clockHolder, clock = (RectTransform)clock.transform, indicator, txtLevelNumb,
                    themesContent
                }),
                stateHomeScreen = New<MenuStateHomeScreen.SceneObjSettings>(new
                {
                    panelHomeScreen = new[] { home.gameObject }, txtCoinsAmount = Txt("TxtCoinsAmount", home), txtCoinsTop = Txt("TxtCoinsTop", home),
                    txtCarrotAmount = Txt("TxtCarrotAmount", home), txtTopScrore = Txt("TxtTopScore", home), btnTheme, warningSign,
                    panelBaseLine = baseLine, circleSelectedFlag = circle
                }),
                stateStart = New<MenuStateStart.SceneSettings>(new { labelPause }),
                stateGameOver = New<MenuStateGameOver.SceneObjSettings>(new
                {
                    panelGameOver = gameOver.gameObject, panelLikeOnFB = likeOnFB, panelAdditBtns = additBtns,
                    panelAdditBtns_Andr = UI("PanelAdditBtns_Andr", additBtns.transform, false), panelAdditBtns_IOS = UI("PanelAdditBtns_IOS", additBtns.transform, false),
                    txtLvlAchieve = Txt("TxtLvlAchieve", gameOver), txtCoinsAchieve = Txt("TxtCoinsAchieve", gameOver),
                    txtCarrotsAchieve = Txt("TxtCarrotsAchieve", gameOver), txtCarrotsQTY = Txt("TxtCarrotsQTY", gameOver),
                    btnTheme = btnThemeGameOver, warningSign = UI("WarningSign", btnThemeGameOver, false)
                }),
                stateRateUs = New<MenuStateRateUs.SceneObjSettings>(new { panelRateUs = UI("RateUs", c, false) }),
                stateTimer = New<MenuStateTimerShow.SceneObjSettings>(new
                {
                    clockAnimator = clock.GetComponent<Animator>(), indicatorAnimator = indicator.GetComponent<Animator>(), clockAuSource = clockAudio
                }),
                stateThemes = New<MenuStateTheme.SceneObjSettings>(new { panelsThemes = new[] { themes.gameObject }, txtCoinsQTY = Txt("TxtCoinsQTY", themes) }),
                stateShop = New<MenuStateShop.SceneObjSettings>(new
                {
                    panelsShop = new[] { shop.gameObject }, panelCarrotWillBe = carrotWillBe, btnCarrotGet = UI("BtnCarrotGet", shop, false),
                    txtCarrotWaitMins = Txt("TxtCarrotWaitMins", carrotWillBe.transform), txtCarrotsQTY = Txt("TxtCarrotsQTY", shop),
                    labelWatchBtnOn = UI("LabelWatchBtnOn", shop, false), labelWatchBtnOff = UI("LabelWatchBtnOff", shop, false),
                    imgBtnBackHome = Img("ImgBtnBackHome", shop), imgWatchBtn = Img("ImgWatchBtn", shop), purchaserObj = purchaser
                }),
                stateOutOfCarrots = New<MenuStateOutOfCarrots.SceneObjSettings>(new
                {
                    panelOutOfCarrots = outOfCarrots.gameObject, panelOutOfCarrotLabels = Txt("PanelOutOfCarrotLabels", outOfCarrots, "Out of carrots").gameObject,
                    labelNotEnoughCarrots = Txt("LabelNotEnoughCarrots", outOfCarrots, "Not enough carrots").gameObject
                }),
                stateRevive4Video = New<MenuStateReviveForVideo.SceneObjSettings>(new
                {
                    panelReviveVideo = revive.gameObject, txtCountDown = Txt("TxtCountDown", revive), btnWatchAd = UI("BtnWatchAd", revive).transform,
                    btnEatMoreCarrots = (RectTransform)UI("BtnEatMoreCarrots", revive).transform,
                    panelWatchAndCarrots = RevivePanel<MenuStateReviveForVideo.SceneObjSettings.PanelWatchAndCarrots>("PanelWatchAndCarrots", revive),
                    panelEatCarrots = RevivePanel<MenuStateReviveForVideo.SceneObjSettings.PanelEatCarrots>("PanelEatCarrots", revive)
                }),
                stateTutorial = New<MenuStateTutorial.SceneObjSettings>(new
                {
                    panelTutorial = tutorial.gameObject, imgTutorial1 = Txt("ImgTutorial1", tutorial, "Touch and hold").gameObject,
                    imgTutorial2 = Txt("ImgTutorial2", tutorial, "Release").gameObject, pressPoint = UI("PressPoint", tutorial).transform
                }),
                stateTest = New<MenuStateTest.SceneSettings>(new
                {
                    panelTest = test.gameObject, txtCarrotQty = Txt("TxtCarrotQty", test), txtCoinsQty = Txt("TxtCoinsQty", test), txtCarrotsChance = Txt("TxtCarrotsChance", test)
                }),
                btnSoundCtrl = New<BtnSoundController.SceneObjSettings>(new { iconSound }),
                btnPauseCtrl = New<BtnPauseCtrl.SceneObjSettings>(new { imgBtnPause }),
                uiFlagsSpawner = New<UIFlagsSpawner.SceneObjSettings>(new { flagPrefab = FlagPrefab(), flagsContent = (RectTransform)UI("FlagsContent", themes).transform }),
                uiThemesSpawner = New<UIThemesSpawner.SceneObjSettings>(new { themePrefab = ThemePrefab(), themesContent }),
                localization = New<MyLocalizationManager.SceneSettings>(new { langFlagPrefab = LanguageFlagPrefab(), scrollContent, imgBtnCurrLang })
            });
        }

        /// <summary>
        /// One builder serves both revive panel types. It makes an inactive panel with an
        /// ImgCarrDigit image inside and passes the two under the names panel and imgCarrDigit.
        /// </summary>
        static T RevivePanel<T>(string name, Transform parent)
        {
            var panel = UI(name, parent, false);
            return New<T>(new { panel, imgCarrDigit = Img("ImgCarrDigit", panel.transform) });
        }

        UITheme ThemePrefab()
        {
            // Templates go under the inactive Prefabs holder, so their components never wake in
            // place.
            var go = UI("UITheme", prefabs);
            // The theme picture is sized 200 by 150.
            var img = Img("ImgTheme", go.transform);
            ((RectTransform)img.transform).sizeDelta = new Vector2(200, 150);
            return Add<UITheme>(go, new { txtThemeName = Txt("TxtThemeName", go.transform), txtThemePrice = Txt("TxtThemePrice", go.transform), imgTheme = img, rectTrans = (RectTransform)go.transform });
        }

        UIFlagTheme FlagPrefab()
        {
            var go = UI("UIFlag", prefabs);
            // CoinObj is the parent of the price text and is passed whole as coinObj.
            var coin = UI("CoinObj", go.transform);
            return Add<UIFlagTheme>(go, new
            {
                rectTrans = (RectTransform)go.transform, flagSign = Img("FlagSign", go.transform), txtCoin = Txt("TxtCoin", coin.transform),
                imgCheckBox = Img("ImgCheckBox", go.transform), coinObj = coin
            });
        }

        UILanguageFlag LanguageFlagPrefab()
        {
            var go = UI("UILanguageFlag", prefabs);
            // The flag image is an Image on the template's own root, not on a child.
            return Add<UILanguageFlag>(go, new { rectTrans = (RectTransform)go.transform, imgFlag = go.AddComponent<Image>() });
        }
    }
}
