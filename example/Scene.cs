// The host's scene: what Unity would load from the game's scene and its assets, built in code since
// scenes and prefabs are not written. The installers' values come from their data files in the
// game's Resources/Installers; blank placeholders stand for art and sound.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static SolraVio.Host.Wiring;

namespace SolraVio.Host
{
    public sealed partial class Game
    {
        /// <summary>
        /// root holds the live scene; prefabs holds templates and stays inactive throughout.
        /// </summary>
        Transform root, prefabs;

        /// <summary>
        /// Set near the end of BuildScene, and Resolve reads its container, so Resolve works only
        /// after that point.
        /// </summary>
        public SceneContext Context { get; private set; }
        public Transform Canvas { get; private set; }
        public GameObject Ball { get; private set; }

        /// <summary>A fresh scene over the saved data in dataDir; it starts on the first frame.</summary>
        public static Game Build(string dataDir, string testLevel = null)
        {
            // Statics are reset and the engine is pointed at dataDir before any object is created,
            // so a later Build starts apart from the one before.
            ResetStatics();
            EngineHost.Reset(dataDir);
            var game = new Game();
            game.BuildScene(testLevel);
            return game;
        }

        public T Resolve<T>() => Context.Container.Resolve<T>();

        /// <summary>
        /// RectTransform goes to the constructor, so the object is created with it in place of a
        /// plain Transform. The other components are added afterwards, in the order given.
        /// </summary>
        static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, params Type[] components)
        {
            var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
            // Passing false keeps local values, so the position set next is relative to the
            // parent.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            foreach (var t in components.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
            return go;
        }

        public static GameObject Child(string name, Transform parent, float x, float y) => Obj(name, parent, x, y);

        static GameObject UI(string name, Transform parent, bool active = true)
        {
            var go = Obj(name, parent, 0, 0, typeof(RectTransform));
            go.SetActive(active);
            return go;
        }

        static Text Txt(string name, Transform parent, string text = "")
        {
            var t = UI(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        static Image Img(string name, Transform parent) => UI(name, parent).AddComponent<Image>();

        /// <summary>
        /// Every picture is a blank 64 by 64 texture named after what it shows, with its pivot at
        /// the centre.
        /// </summary>
        static Sprite Pic(string name) =>
            Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

        /// <summary>
        /// The clips carry only a name and a length in seconds; nothing else is set on them.
        /// </summary>
        static AnimationClip Anim(string name, float length) => new AnimationClip { name = name, length = length };

        static T Add<T>(GameObject go, object values = null) where T : Component
        {
            var c = go.AddComponent<T>();
            // Without values, the component is returned just as added.
            return values == null ? c : Wire(c, values);
        }

        void BuildScene(string testLevel)
        {
            // Both holders start inactive, so components built under them do not wake while their
            // references are still being set.
            root = new GameObject("Scene").transform;
            root.gameObject.SetActive(false);
            prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);

            var gameSettings = ScriptableObject.CreateInstance<SolraVioSettingsInstaller>();
            var menuSettings = ScriptableObject.CreateInstance<MenuSettingsInstaller>();
            var audioSettings = ScriptableObject.CreateInstance<AudioSettingsInstaller>();
            var adsSettings = ScriptableObject.CreateInstance<AdsSettingsInstaller>();
            var shareSettings = ScriptableObject.CreateInstance<SharingSettingsInstaller>();
            // Each installer asset is loaded from its data file first; the objects below are then
            // set over those values.
            LoadJson(gameSettings, "SolraVioSettingsInstaller");
            LoadJson(menuSettings, "MenuSettingsInstaller");
            LoadJson(audioSettings, "AudioSettingsInstaller");
            LoadJson(adsSettings, "AdsSettingsInstaller");
            LoadJson(shareSettings, "SharingSettingsInstaller");

            // These two materials are also passed to BuildWorld, which puts them on the ball's
            // renderer and the cursor's dots.
            var ballMat = new Material(Shader.Find("Standard")) { name = "Ball" };
            var dotMat = new Material(Shader.Find("Standard")) { name = "PunchCursor" };
            Wire(Get(gameSettings, "themeData"), new { ballMat, punchCursorMat = dotMat });
            Wire(Get(gameSettings, "rabbitsManager"), new
            {
                rabbitPrefab = RabbitPrefab(),
                jumpOutAnim = Anim("Jump_out", 0.3f),
                jumpInHoleCarrot = Anim("InTheHole_Carrot", 0.8f),
                jumpIn = Anim("Jump_In", 0.5f)
            });
            Wire(Get(gameSettings, "particlesManager"), new
            {
                uiLight3 = Particle("UILight3"), uiPress1 = Particle("UIPress1"), pickItem2 = Particle("PickItem2"),
                savePoint1 = Particle("SavePoint1"), snowLoop = Particle("SnowLoop"), backCarrot = Particle("BackCarrot"),
                fireWorks = Enumerable.Range(1, 4).Select(i => Particle("FireWork" + i)).ToArray()
            });
            string[] flagNames = { "FlagOrange", "FlagBlue", "FlagGreen", "FlagPurple" };
            // The flags from the data file are paired with these names by index, so the file may
            // list at most four.
            var flags = (FlagMenuItem[])Get(menuSettings, "uiFlagsSpawner.flags");
            for (int i = 0; i < flags.Length; i++) Wire(flags[i], new { image = Pic(flagNames[i]), flagAnim = Anim(flagNames[i], 1) });
            // Each language flag's picture is named after its NameLangFlag value.
            foreach (var lang in (MyLocalizationManager.LanguageFlagMenuItem[])Get(menuSettings, "localization.langFlags"))
                Wire(lang, new { flagPic = Pic(lang.NameLangFlag) });
            foreach (object asset in new object[] { gameSettings, menuSettings, audioSettings, adsSettings, shareSettings }) Placeholders(asset);

            var theme = (ThemesController.Settings)Get(gameSettings, "themeData");
            var levelSettings = Get(gameSettings, "levels");
            // The fireworks position lives under prefabs, outside the live scene.
            Wire(levelSettings, new { fireWorkPos = Obj("FireWorkPos", prefabs).transform });
            // The pieces take the theme's materials, so they are built after themeData is filled.
            // Tutorial is the first piece, Lvl1.
            var pieces = new LevelPieces(prefabs, theme);
            Wire(levelSettings, new { tutorialLevel = pieces.Tutorial });

            var installers = Obj("Installers", root);
            var gameInstaller = Add<SolraVioInstaller>(installers);
            LoadJson(gameInstaller, "SolraVioInstaller");
            // BuildMenus comes before BuildWorld, which reads the fields it sets. The menu
            // installer is added afterwards and takes the settings BuildMenus returned.
            var menu = BuildMenus();
            BuildWorld((SolraVioInstaller.Settings)Get(gameInstaller, "settings"), ballMat, dotMat, pieces, testLevel);
            var menuInstaller = Add<MenuInstaller>(installers);
            Wire(menuInstaller, new { settings = menu });

            Context = Add<SceneContext>(Obj("SceneContext", root));
            // Installer order: the five assets first, then the game installer and the menu
            // installer.
            Context.ScriptableObjectInstallers.AddRange(new ScriptableObjectInstaller[] { gameSettings, menuSettings, audioSettings, adsSettings, shareSettings });
            Context.Installers.AddRange(new MonoInstaller[] { gameInstaller, menuInstaller });

            // Activating root last wakes the whole scene at once, with every reference already in
            // place.
            root.gameObject.SetActive(true);
        }

        RabbitBehaviour RabbitPrefab()
        {
            var go = Obj("Rabbit", prefabs, 0, 0, typeof(SpriteRenderer), typeof(Animator));
            go.GetComponent<SpriteRenderer>().sprite = Pic("Rabbit");
            // The rabbit template starts in the None state.
            return Add<RabbitBehaviour>(go, new { spriteRen = go.GetComponent<SpriteRenderer>(), animator = go.GetComponent<Animator>(), currState = RabbitBehaviour.RabbitState.None });
        }

        /// <summary>
        /// Particle templates also go under prefabs.
        /// </summary>
        ParticleSystem Particle(string name) => Obj(name, prefabs, 0, 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();

        /// <summary>Camera, ball, cursor, bounds, levels: the game installer's scene references.</summary>
        void BuildWorld(SolraVioInstaller.Settings settings, Material ballMat, Material dotMat, LevelPieces pieces, string testLevel)
        {
            var camera = Obj("Main Camera", root, 0, 0, typeof(Camera));
            camera.tag = "MainCamera";
            // At z -10 the camera faces the scene's plane; an orthographic size of 6.5 shows 13
            // units of height.
            camera.transform.localPosition = new Vector3(0, 0, -10);
            var cam = camera.GetComponent<Camera>();
            cam.orthographicSize = 6.5f;
            Transform Bound(string name)
            {
                // Each bound is made at the camera's centre as a 1 by 30 trigger tagged as bounds.
                var b = Obj(name, camera.transform, 0, 0, typeof(BoxCollider2D));
                b.tag = Constants.tagBounds;
                Wire(b.GetComponent<BoxCollider2D>(), new { isTrigger = true, size = new Vector2(1, 30) });
                return b.transform;
            }

            // The saver is added with its encryption key set before root wakes.
            Add<DataPrefsSaver>(Obj("DataPrefsSaver", root), new { encryptionKey = "SolraVio-key-7" });

            Ball = Obj("Ball", root, 0, 0, typeof(MeshRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource), typeof(BallHooks));
            Ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            Ball.GetComponent<MeshRenderer>().sharedMaterial = ballMat;
            // The body is kinematic, so forces and gravity do not move the ball.
            Ball.GetComponent<Rigidbody2D>().isKinematic = true;
            var trail = Obj("Trail", Ball.transform, 0, 0, typeof(TrailMaker));
            var sound2 = Obj("BallSound2", Ball.transform, 0, 0, typeof(AudioSource));
            var hurt = Obj("Hurt", Ball.transform, 0, 0, typeof(Animator), typeof(SpriteRenderer));

            var cursor = Obj("PunchDirHolder", root);
            var dots = Obj("Dots", cursor.transform);
            // Six cursor dots spaced 0.4 apart, from 0.4 to 2.4 along x.
            for (int i = 1; i <= 6; i++) Obj("Dot" + i, dots.transform, 0.4f * i, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = dotMat;

            var nonTap = Obj("NonTapArea", camera.transform, 0, 0, typeof(BoxCollider2D));
            // A 4 by 3 box at the camera's centre.
            nonTap.GetComponent<BoxCollider2D>().size = new Vector2(4, 3);
            var music = Obj("Music", root, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>();
            music.loop = true;
            var allLevels = Obj("AllLevels", root).transform;

            // With a test level, its name is looked up among the pieces. An unknown name yields a
            // null level while the test flag is still set.
            if (testLevel != null) Wire(settings.levels, new { isLevelTest = true, testLevel = pieces.Find(testLevel) });
            // Set in every case: the live level holder, and a PointToDown marker half a unit up.
            Wire(settings.levels, new { allLevels, pointToDown = Obj("PointToDown", root, 0, 0.5f).transform });
            // The audio warehouse gets four sources: the ball's two, plus the menu and clock
            // sources from BuildMenus. The camera bounds are created while these settings are
            // built.
            Wire(settings, new
            {
                ball = New<SolraVioInstaller.Settings.BallSettings>(new
                {
                    ballSettings = New<SolraVio.Ball.SceneObjSettings>(new
                    {
                        ballObj = Ball.transform, ballHooks = Ball.GetComponent<BallHooks>(), meshRen = Ball.GetComponent<MeshRenderer>(),
                        colliderBall = Ball.GetComponent<BoxCollider2D>(), rigidBody = Ball.GetComponent<Rigidbody2D>(),
                        auSource = Ball.GetComponent<AudioSource>(), trail = trail.GetComponent<TrailMaker>()
                    }),
                    stateDead = New<BallStateDead.SceneObjSettings>(new { hurt = hurt.GetComponent<Animator>(), hurtSpriteRen = hurt.GetComponent<SpriteRenderer>() }),
                    statePunched = New<BallStatePunched.SceneObjSettings>(new { auSource2 = sound2.GetComponent<AudioSource>() })
                }),
                punchCursor = New<PunchCursor.SceneObjSettings>(new { punchDirHolder = cursor }),
                themeData = New<ThemesController.SceneObjSettings>(new { imgClock, labelLevel }),
                backMusic = New<BackGroundMusicPlayer.SceneObjSettings>(new { source = music }),
                camera = New<CameraCtrl.SceneObjSettings>(new { boundRight = Bound("BoundRight"), boundLeft = Bound("BoundLeft"), mainCamera = cam }),
                newRecordChecker = New<NewRecordChecker.SceneSettings>(new
                {
                    rabbitNewRecord = newRecord.GetComponent<Animator>(), spriteRen = newRecord.GetComponent<Image>(),
                    rectTransform = (RectTransform)newRecord.transform
                }),
                tapAreaClicker = New<TapAreaClicker.SceneSettings>(new { colliderNonTapArea = nonTap.GetComponent<BoxCollider2D>() }),
                auWareHouse = New<AudioWarehouse.SceneSettings>(new
                {
                    auSources = new[] { Ball.GetComponent<AudioSource>(), sound2.GetComponent<AudioSource>(), menuAudio, clockAudio }
                })
            });
        }
    }
}
