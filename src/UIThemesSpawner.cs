/*
 * Builds the row of theme cards when the container initializes. It makes one card per theme held
 * by the themes controller from the Zenject factory, parents it under a scrolling content rect and
 * places the cards side by side at a fixed step. Each card gets the theme's name, localization
 * key, cost and three sprites loaded from the theme's menu paths. Init then runs at once, so the
 * card draws itself before its own Start. Cards are kept in a list in the controller's order.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    public class UIThemesSpawner : IInitializable
    {
        private readonly Settings settings;
        private readonly SceneObjSettings scSettings;
        private readonly UITheme.Factory uiThemeFactory;
        private readonly ThemesController themeCtrl;
        private List<UITheme> listUIThemes = new List<UITheme>();

        public UIThemesSpawner(Settings settings, SceneObjSettings scSettings, UITheme.Factory uiThemeFactory,
            ThemesController themeCtrl)
        {
            this.settings = settings;
            this.scSettings = scSettings;
            this.uiThemeFactory = uiThemeFactory;
            this.themeCtrl = themeCtrl;
        }

        public List<UITheme> ListUIThemes => listUIThemes;

        public void Initialize()
        {
            // The step between card positions is the prefab's image width plus the gap.
            float widthWithGap = scSettings.ThemePrefab.Width + settings.Gap;
            // Starting one step back makes the first increment place the first card at
            // StartPoint.x.
            float curPosX = settings.StartPoint.x - widthWithGap;

            // For example, image width 300, gap 20, five themes and a WidthToStartPoint of 100
            // give 320 times 5 minus 100 plus 20, which is 1520 for the content width; the height
            // is kept.
            float slideSize = (widthWithGap * themeCtrl.ListThemes.Count) - settings.WidthToStartPoint + settings.Gap;
            scSettings.ThemesContent.sizeDelta = new Vector2(slideSize, scSettings.ThemesContent.rect.height);

            foreach (Theme theme in themeCtrl.ListThemes)
            {
                curPosX += widthWithGap;

                UITheme themeObj = uiThemeFactory.Create();
                themeObj.themeName = theme.name;
                // The theme's themeNameInMenu is passed as the localization key, not as display
                // text.
                themeObj.nameLocalKey = theme.menuSettings.themeNameInMenu;

                themeObj.gameObject.SetActive(true);
                themeObj.transform.SetParent(scSettings.ThemesContent);
                // SetParent keeps world scale by default, so the prefab's local scale is copied
                // back.
                themeObj.RectTrans.localScale = scSettings.ThemePrefab.RectTrans.localScale;
                themeObj.price = theme.coinSetting.themeCost;
                themeObj.themeUnlockedPic = Tools.LoadSprite(theme.menuSettings.themeUnlockedPath);
                themeObj.themeLockedPic = Tools.LoadSprite(theme.menuSettings.themeLockedPath);
                themeObj.themeSelectedPic = Tools.LoadSprite(theme.menuSettings.themeSelectedPath);
                themeObj.RectTrans.anchoredPosition = new Vector2(curPosX, settings.StartPoint.y);

                // Init runs only after every field is filled, because it reads the name, key,
                // price and sprites.
                themeObj.Init();
                listUIThemes.Add(themeObj);
            }
        }

        [System.Serializable]
        public class SceneObjSettings
        {
            [SerializeField] private UITheme themePrefab;
            [SerializeField] private RectTransform themesContent;

            public UITheme ThemePrefab => themePrefab;
            public RectTransform ThemesContent => themesContent;
        }

        [System.Serializable]
        public class Settings
        {
            [SerializeField] private Vector2 startPoint;
            [SerializeField] private float widthToStartPoint;
            [SerializeField] private float gap;

            public Vector2 StartPoint => startPoint;
            public float WidthToStartPoint => widthToStartPoint;
            public float Gap => gap;
        }
    }
}
