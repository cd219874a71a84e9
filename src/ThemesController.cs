/*
 * Applies a visual and physics theme to the scene. Initialize turns every text asset in a
 * Resources folder into a Theme from JSON, sorts the themes by menu order and applies the saved
 * theme. Later changes come from MenuEvent.OnThemeChange, the theme-select signal, or an inspector
 * edit of currentTheme that Tick picks up. Applying a theme writes colors and textures into the
 * configured materials, sets the ball's gravity and physics material, the HUD colors, the cursor
 * dots and the snow particles, saves the name and raises GameEvent.OnThemeChange. Restart and
 * new-spot events put the cached ball physics material back.
 */
namespace SolraVio
{
    using UnityEngine;
    using System.Collections.Generic;
    using Zenject;
    using System.Linq;
    using System;
    using UnityEngine.UI;
    using DG.Tweening;

    public class ThemesController : IInitializable, ITickable, IDisposable
    {
        /// <summary>
        /// These are field-injected by Zenject, so they are set only after the constructor has run.
        /// </summary>
        [Inject]
        Ball ball;
        [Inject]
        MenuHandler menuHandler;
#pragma warning disable 0649
        /// <summary>
        /// References to material assets that SetTheme edits in place, so every renderer sharing
        /// one of them changes with it.
        /// </summary>
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Public so it can be switched in the inspector; Tick re-applies the theme when it
            /// changes.
            /// </summary>
            public ThemesType currentTheme;
            [Space(5)]
            [SerializeField]
            Material grassUpMat;
            [SerializeField]
            Material grassMiddleMat;
            [SerializeField]
            Material shadowMat;
            [SerializeField]
            Material groundMat;
            [SerializeField]
            Material maskMat;
            [SerializeField]
            Material backGMat;
            [SerializeField]
            Material themeObjMat;
            [Space(5)]
            [SerializeField]
            Material environMat1;
            [SerializeField]
            Material environMat2;
            [SerializeField]
            Material environMat3;
            [Space(5)]
            [SerializeField]
            Material bushDark1;
            [SerializeField]
            Material bushDark2;
            [Space(5)]
            [SerializeField]
            Material backHills1;
            [SerializeField]
            Material backHills2;
            [Space(5)]
            [SerializeField]
            Material frontHills1;
            [SerializeField]
            Material frontHills2;
            [SerializeField]
            Material frontHills3;
            [Space(5)]
            [SerializeField]
            Material planeBack;
            [SerializeField]
            Material holeAboveMat;
            [SerializeField]
            Material holeUnder;
            [Space(5)]
            [SerializeField]
            Material ballMat;
            [SerializeField]
            Material trailMat;
            [SerializeField]
            Material punchCursorMat;


            #region Properties
            public Material GrassUpMat { get { return grassUpMat; } }
            public Material GrassMiddleMat { get { return grassMiddleMat; } }
            public Material ShadowMat { get { return shadowMat; } }
            public Material GroundMat { get { return groundMat; } }
            public Material MaskMat { get { return maskMat; } }
            public Material BackGMat { get { return backGMat; } }
            public Material ThemeObjMat { get { return themeObjMat; } }
            public Material EnvironMat1 { get { return environMat1; } }
            public Material EnvironMat2 { get { return environMat2; } }
            public Material EnvironMat3 { get { return environMat3; } }
            public Material BushDark1 { get { return bushDark1; } }
            public Material BushDark2 { get { return bushDark2; } }
            public Material BackHills1 { get { return backHills1; } }
            public Material BackHills2 { get { return backHills2; } }
            public Material FrontHills1 { get { return frontHills1; } }
            public Material FrontHills2 { get { return frontHills2; } }
            public Material FrontHills3 { get { return frontHills3; } }
            public Material PlaneBack { get { return planeBack; } }
            public Material HoleAboveMat { get { return holeAboveMat; } }
            public Material HoleUnderMat { get { return holeUnder; } }
            public Material BallMat { get { return ballMat; } }
            public Material TrailMat { get { return trailMat; } }
            public Material PunchCursorMat { get { return punchCursorMat; } }
            #endregion
        }

        [Serializable]
        public class SceneObjSettings
        {
            [Tooltip("Image of clock (menu object) ")]
            [SerializeField]
            Image imgClock;
            [Tooltip("Text of labelLevel (menu object)")]
            [SerializeField]
            Text labelLevel;

            #region Properties
            public Image ImgClock => imgClock;
            public Text LabelLevel => labelLevel;
            #endregion
        }
#pragma warning restore 0649
        public enum ThemesType
        {
            Normal,
            Egypt,
            Snow,
            Candy
        }

        /// <summary>
        /// Shader property name used for every main-texture assignment below.
        /// </summary>
        readonly string _mainTex = "_MainTex";

        #region Fields Default

        List<Theme> listThemes = new List<Theme>();

        SignalThemeSelect signalThemeSelect;

        /// <summary>
        /// Last theme seen by Tick, starting at Normal. SetFirstTheme does not update it, so when
        /// the saved theme is not Normal, the first Tick applies the same theme a second time.
        /// </summary>
        ThemesType themeCheck = 0;
        Theme theme;
        /// <summary>
        /// Copied from each applied theme; stays 0 until a theme is applied.
        /// </summary>
        int coinValue;
        readonly PunchCursor punchCursor;
        readonly ParticlesManager particlesManager;
        readonly LevelsManager lvlManager;
        /// <summary>
        /// Physics material of the last applied theme, kept for Reload.
        /// </summary>
        PhysicsMaterial2D ballPhys;
        readonly Settings settings;
        readonly SceneObjSettings scSettings;
        #endregion
        public ThemesController(Settings settings, SceneObjSettings scSettings, PunchCursor punchCursor, SignalThemeSelect signalThemeSelect, ParticlesManager particlesManager)
        {
            this.settings = settings;
            this.scSettings = scSettings;
            this.signalThemeSelect = signalThemeSelect;
            this.punchCursor = punchCursor;
            this.particlesManager = particlesManager;
        }


        #region Properties
        public List<Theme> ListThemes => listThemes;
        public int CoinValue => coinValue;

        /// <summary>
        /// Resolves the theme from currentTheme when none has been applied yet. If no loaded theme
        /// has that name, theme stays null and reading coinSetting fails.
        /// </summary>
        public string CoinAnimKey {
            get {
                if (theme == null)
                {
                    theme = ReturnTheme(settings.currentTheme.ToString());

                }
                return theme.coinSetting.coinAnimKey;
            }
        }
        #endregion

        #region Methods IInitializable
        /// <summary>
        /// Only non-null JSON results are kept.
        /// </summary>
        public void Initialize()
        {
            var themeAssets = Resources.LoadAll<TextAsset>(Constants._themesSettings);



            for (int i = 0; i < themeAssets.Length; i++)
            {
                var item = JsonUtility.FromJson<Theme>(themeAssets[i].text);
                if (item != null)
                {
                    ListThemes.Add(item);
                }
            }

            // The sort builds a new list, so from here on ListThemes refers to the sorted copy.
            // OrderBy is stable, so themes with equal orderInMenu keep their load order.
            listThemes = ListThemes.OrderBy((o) => o.menuSettings.orderInMenu).ToList();

            // Needs at least one loaded theme when no theme name has been saved yet.
            SetFirstTheme();

            // The events are static, so these handlers stay attached until Dispose removes them;
            // each += here has a matching -= there.
            GameEvent.OnRestartGame += Reload;
            GameEvent.OnRestartLevel += Reload;
            GameEvent.OnNewSpot += Reload;
            MenuEvent.OnThemeChange += SetTheme;
            signalThemeSelect += SetTheme;
        }
        #endregion

        #region Methods ITickable
        /// <summary>
        /// Polls currentTheme every frame, so an inspector edit re-themes the scene while it runs.
        /// The enum name goes through the same name lookup as a menu change.
        /// </summary>
        public void Tick()
        {
            if (settings.currentTheme != themeCheck)
            {
                themeCheck = settings.currentTheme;
                SetTheme(settings.currentTheme.ToString());
            }
        }
        #endregion

        public void Dispose()
        {
            GameEvent.OnRestartGame -= Reload;
            GameEvent.OnRestartLevel -= Reload;
            GameEvent.OnNewSpot -= Reload;
            MenuEvent.OnThemeChange -= SetTheme;
            signalThemeSelect -= SetTheme;
        }

        /// <summary>
        /// Re-applies the saved theme. If no name is saved, it applies the first theme in menu
        /// order.
        /// </summary>
        public void ResetPrefs()
        {

            SetFirstTheme();

        }
        /// <summary>
        /// Saves the first theme in menu order as the current theme when none is saved. Then it
        /// applies the enum value whose lowercased name equals the saved name. If no enum name
        /// matches, nothing is applied and settings.currentTheme is left unchanged.
        /// </summary>
        void SetFirstTheme()
        {
            // The saved name is read back lower-cased, so it matches the lowercased enum name
            // whatever its casing when it was saved.
            if (string.IsNullOrEmpty(DataPrefsSaver.instance.CurrentTheme))
            {
                DataPrefsSaver.instance.CurrentTheme = listThemes[0].name;
            }
            foreach (ThemesType type in Enum.GetValues(typeof(ThemesType)))
            {
                if (type.ToString().ToLower() == DataPrefsSaver.instance.CurrentTheme)
                {
                    settings.currentTheme = type;
                    SetTheme(settings.currentTheme.ToString());
                    break;

                }

            }
        }
        private void Reload()
        {
            //it is because this fields reset to default when the phisics2d mat is apply
            ball.ColliderBall.sharedMaterial = ballPhys;
        }
        /// <summary>
        /// Overload so the bool-carrying restart event can subscribe to the same method name; the
        /// value is ignored.
        /// </summary>
        private void Reload(bool value)
        {
            //it is because this fields reset to default when the phisics2d mat is apply
            ball.ColliderBall.sharedMaterial = ballPhys;
        }

        /// <summary>
        /// Looks the name up case-insensitively among the loaded themes. On a match it saves the
        /// name exactly as passed, rewrites materials, physics, HUD colors and particles, and only
        /// then notifies listeners. An unknown name only logs an error and changes nothing.
        /// </summary>
        void SetTheme(string themeName)
        {

            theme = ReturnTheme(themeName);
            if (theme != null)
            {

                DataPrefsSaver.instance.CurrentTheme = themeName;

                settings.GrassUpMat.color = theme.fieldsColors.colUp;
                settings.GrassMiddleMat.color = theme.fieldsColors.colMiddle;
                settings.ShadowMat.color = theme.fieldsColors.colShadow;
                settings.GroundMat.color = theme.fieldsColors.colGround;
                // The mask gets the same color as the top grass.
                settings.MaskMat.color = theme.fieldsColors.colUp;

                // Each block loads a texture from Resources using the theme's path, sets it as the
                // material's main texture and tints the material with the theme's color.
                var backGTex = Tools.LoadFromRes<Texture2D>(theme.textures.backG.pathTexture);
                settings.BackGMat.SetTexture(_mainTex, backGTex);
                settings.BackGMat.color = theme.textures.backG.color;

                var themeObjTex = Tools.LoadFromRes<Texture2D>(theme.textures.themeObj.pathTexture);
                settings.ThemeObjMat.SetTexture(_mainTex, themeObjTex);
                settings.ThemeObjMat.color = theme.textures.themeObj.color;

                var environ1Tex = Tools.LoadFromRes<Texture2D>(theme.textures.environ1.pathTexture);
                settings.EnvironMat1.SetTexture(_mainTex, environ1Tex);
                settings.EnvironMat1.color = theme.textures.environ1.color;

                var environ2Tex = Tools.LoadFromRes<Texture2D>(theme.textures.environ2.pathTexture);
                settings.EnvironMat2.SetTexture(_mainTex, environ2Tex);
                settings.EnvironMat2.color = theme.textures.environ2.color;

                var environ3Tex = Tools.LoadFromRes<Texture2D>(theme.textures.environ3.pathTexture);
                settings.EnvironMat3.SetTexture(_mainTex, environ3Tex);
                settings.EnvironMat3.color = theme.textures.environ3.color;

                var bush1 = Tools.LoadFromRes<Texture2D>(theme.textures.darkBush1.pathTexture);
                settings.BushDark1.SetTexture(_mainTex, bush1);
                settings.BushDark1.color = theme.textures.darkBush1.color;

                var bush2 = Tools.LoadFromRes<Texture2D>(theme.textures.darkBush2.pathTexture);
                settings.BushDark2.SetTexture(_mainTex, bush2);
                settings.BushDark2.color = theme.textures.darkBush2.color;

                var backHills1 = Tools.LoadFromRes<Texture2D>(theme.textures.backHills1.pathTexture);
                settings.BackHills1.SetTexture(_mainTex, backHills1);
                settings.BackHills1.color = theme.textures.backHills1.color;

                var backHills2 = Tools.LoadFromRes<Texture2D>(theme.textures.backHills2.pathTexture);
                settings.BackHills2.SetTexture(_mainTex, backHills2);
                settings.BackHills2.color = theme.textures.backHills2.color;

                var frontHills1 = Tools.LoadFromRes<Texture2D>(theme.textures.frontHills1.pathTexture);
                settings.FrontHills1.SetTexture(_mainTex, frontHills1);
                settings.FrontHills1.color = theme.textures.frontHills1.color;

                var frontHills2 = Tools.LoadFromRes<Texture2D>(theme.textures.frontHills2.pathTexture);
                settings.FrontHills2.SetTexture(_mainTex, frontHills2);
                settings.FrontHills2.color = theme.textures.frontHills2.color;

                var frontHills3 = Tools.LoadFromRes<Texture2D>(theme.textures.frontHills3.pathTexture);
                settings.FrontHills3.SetTexture(_mainTex, frontHills3);
                settings.FrontHills3.color = theme.textures.frontHills3.color;

                var planeBack = Tools.LoadFromRes<Texture2D>(theme.textures.planeBack.pathTexture);
                settings.PlaneBack.SetTexture(_mainTex, planeBack);
                settings.PlaneBack.color = theme.textures.planeBack.color;

                var holeAbove = Tools.LoadFromRes<Texture2D>(theme.textures.holeAbove.pathTexture);
                settings.HoleAboveMat.SetTexture(_mainTex, holeAbove);
                settings.HoleAboveMat.color = theme.textures.holeAbove.color;

                var holeUnder = Tools.LoadFromRes<Texture2D>(theme.textures.holeUnder.pathTexture);
                settings.HoleUnderMat.SetTexture(_mainTex, holeUnder);
                settings.HoleUnderMat.color = theme.textures.holeUnder.color;

                ball.RigidBall.gravityScale = theme.physics.Gravity;
                // The freshly loaded material is cached in ballPhys right after it is assigned, so
                // Reload can put it back later.
                ball.ColliderBall.sharedMaterial = Tools.LoadFromRes<PhysicsMaterial2D>(theme.physics.pathBallPh2dMat);
                ballPhys = ball.ColliderBall.sharedMaterial;

                // The level and clock colors go both to the menu handler's elements and to the
                // scene objects from scSettings.
                menuHandler.TxtGameState.color = theme.menuSettings.colTxtGameState;
                menuHandler.TxtLevelNumb.color = theme.menuSettings.colTxtLevelHUD;
                scSettings.LabelLevel.color = theme.menuSettings.colTxtLevelHUD;
                menuHandler.Indicator.color = theme.menuSettings.colClockHUD;
                scSettings.ImgClock.color = theme.menuSettings.colClockHUD;

                coinValue = theme.coinSetting.coinValue;
                var ballTex = Tools.LoadFromRes<Texture2D>(theme.ballSettings.ballPic.pathTexture);
                settings.BallMat.SetTexture(_mainTex, ballTex);
                settings.BallMat.ColorSetWithoutAlpha(theme.ballSettings.ballPic.color);


                var punchCursorTex = Tools.LoadFromRes<Texture2D>(theme.ballSettings.punchCursor.pathTexture);
                // Renderer.material gives each dot its own material instance. The alpha set here
                // is later replaced by DotOpacity when the rotate state starts.
                foreach (var item in punchCursor.CursorDots)
                {
                    item.material.SetTexture(_mainTex, punchCursorTex);
                    item.material.color = theme.ballSettings.punchCursor.color;
                }


                // Only the trail's texture changes; its color is left as it was.
                var trailTex = Tools.LoadFromRes<Texture2D>(theme.ballSettings.trailPicPath);
                settings.TrailMat.SetTexture(_mainTex, trailTex);





                // Compares the just-saved name with Snow, ignoring case. When it matches, the snow
                // particles are parented to the main camera so they move with the view, centred on
                // x, and placed at the height given by Tools.LTCamPos.
                if (DataPrefsSaver.instance.CurrentTheme.ToLower() == ThemesType.Snow.ToString().ToLower())
                {
                    particlesManager.SnowLoop.gameObject.SetActive(true);
                    particlesManager.SnowLoop.transform.parent = Camera.main.transform;
                    particlesManager.SnowLoop.transform.SetLocalPosX(0);
                    particlesManager.SnowLoop.transform.SetPosY(Tools.LTCamPos.y);

                }
                else
                {
                    particlesManager.SnowLoop.gameObject.SetActive(false);
                }

                // Raised only after every change above, so listeners see the finished theme.
                GameEvent.OnThemeChange();
            }
            else
            {
                Debug.LogError("Theme " + themeName + " doesnt exist");
            }
        }



        /// <summary>
        /// Linear search by name, ignoring case; returns the first match, or null when nothing
        /// matches.
        /// </summary>
        private Theme ReturnTheme(string themeName)
        {
            themeName = themeName.ToLower();

            Theme result = null;
            foreach (var item in ListThemes)
            {
                if (item.name.ToLower() == themeName)
                {
                    result = item;
                    break;
                }


            }
            return result;
        }
    }
}
