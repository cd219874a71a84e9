/*
 * Builds the row of flag buttons when the container initializes. It makes one button per
 * configured FlagMenuItem from the Zenject factory and parents it under a scrolling content rect.
 * Buttons are placed side by side at a fixed step and filled with that item's id, price,
 * animation, sprite and tint. The created buttons are kept in a list in the same order as the
 * settings array.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    public class UIFlagsSpawner : IInitializable
    {
        private readonly Settings settings;
        private readonly SceneObjSettings scSettings;
        private readonly UIFlagTheme.Factory uiFlagFactory;
        private readonly List<UIFlagTheme> uiFlags = new List<UIFlagTheme>();

        public UIFlagsSpawner(Settings settings, SceneObjSettings sceneSettings, UIFlagTheme.Factory uiFlagFactory)
        {
            this.settings = settings;
            scSettings = sceneSettings;
            this.uiFlagFactory = uiFlagFactory;
        }

        public List<UIFlagTheme> ListUIFlags => uiFlags;

        public void Initialize()
        {
            float widthWithGap = scSettings.FlagPrefab.RectTrans.rect.width + settings.Gap;
            // Starting one step to the left makes the first increment land the first flag exactly
            // at StartPoint.x. For example, width 200 and gap 20 give a step of 220, and with
            // StartPoint.x of 50 the flags sit at 50, 270 and 490.
            float curPosX = settings.StartPoint.x - widthWithGap;

            // The content width is the step times the flag count minus WidthToStartPoint; three
            // flags, a step of 220 and a value of 40 give 620. The height is kept.
            scSettings.FlagsContent.sizeDelta =
                new Vector2(widthWithGap * settings.Flags.Length - settings.WidthToStartPoint,
                    scSettings.FlagsContent.rect.height);
            foreach (FlagMenuItem flag in settings.Flags)
            {
                curPosX += widthWithGap;
                UIFlagTheme themeObj = uiFlagFactory.Create();
                themeObj.name = "UIFlag_" + flag.FlagId;
                themeObj.gameObject.SetActive(true);
                themeObj.transform.SetParent(scSettings.FlagsContent);
                // SetParent keeps world scale by default, which can change localScale, so the
                // prefab's local scale is copied back.
                themeObj.RectTrans.localScale = scSettings.FlagPrefab.RectTrans.localScale;
                // These values are set before the button's own Start runs Init, which reads them.
                themeObj.SetFlagId = flag.FlagId;
                themeObj.SetFlagPrice = flag.FlagPrice;
                themeObj.SetFlagAnim = flag.FlagAnim;
                themeObj.FlagSign.sprite = flag.Image;
                themeObj.FlagSign.color = flag.FlagColor;
                themeObj.RectTrans.anchoredPosition = new Vector2(curPosX, settings.StartPoint.y);
                uiFlags.Add(themeObj);
            }
        }

        [System.Serializable]
        public class SceneObjSettings
        {
            [SerializeField] private UIFlagTheme flagPrefab;
            [SerializeField] private RectTransform flagsContent;

            public RectTransform FlagsContent => flagsContent;
            public UIFlagTheme FlagPrefab => flagPrefab;
        }

        [System.Serializable]
        public class Settings
        {
            [SerializeField] private Vector2 startPoint;
            [SerializeField] private float widthToStartPoint;
            [SerializeField] private float gap;
            [SerializeField] private FlagMenuItem[] flags;

            public Vector2 StartPoint => startPoint;
            public float WidthToStartPoint => widthToStartPoint;
            public float Gap => gap;
            public FlagMenuItem[] Flags => flags;
        }
    }
}
