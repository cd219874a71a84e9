// The host's scene, its level pieces: play and between pieces built as prefabs and registered under
// Resources "Levels" and "BtwLevels", with the children Level, LevelsManager and MatchHelper look up.
// A play piece rises one unit from its left edge to its right; a between piece falls by none, one or
// two, and the heights of its top, bottom and right field keep the chain within the camera's height.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SolraVio.Host.Wiring;

namespace SolraVio.Host
{
    sealed class LevelPieces
    {
        readonly Transform holder;
        readonly ThemesController.Settings theme;
        /// <summary>
        /// Every piece in build order: Lvl1 to Lvl7, then Btw1 to Btw8, so index 0 is Lvl1.
        /// </summary>
        readonly List<Transform> all = new List<Transform>();

        public LevelPieces(Transform holder, ThemesController.Settings theme)
        {
            this.holder = holder;
            this.theme = theme;
            for (int i = 1; i <= 7; i++) Play("Lvl" + i);
            int n = 0;
            // Each tuple is (fall, bottom, depth) for one between piece: three fall by one, three
            // fall by two and two stay level. Depth lowers the right field, and bottom sets how
            // far below the piece the bottom marker sits.
            foreach (var (fall, bottom, depth) in new[] { (1, 3.5f, 1f), (1, 3.5f, 1f), (1, 3.5f, 1f), (2, 4.5f, 3f), (2, 4.5f, 3f), (2, 4.5f, 3f), (0, 3f, 1.5f), (0, 3f, 1.5f) })
                Between("Btw" + ++n, fall, bottom, depth);
        }

        public Transform Tutorial => all[0];
        /// <summary>
        /// Returns null when no piece has that name.
        /// </summary>
        public Transform Find(string name) => all.FirstOrDefault(t => t.name == name);

        static GameObject Obj(string name, Transform parent, float x = 0, float y = 0) => Game.Child(name, parent, x, y);

        /// <summary>
        /// Top and bottom are the local heights of the two marker children. The piece is registered
        /// under a path such as "Levels/Lvl1".
        /// </summary>
        Transform Piece(string name, string folder, float top, float bottom)
        {
            var piece = Obj(name, holder).transform;
            Obj(Constants._topObj, piece, 0, top);
            Obj(Constants._buttomObj, piece, 0, -bottom);
            EngineHost.RegisterPrefab(folder + "/" + name, piece.gameObject);
            all.Add(piece);
            return piece;
        }

        /// <summary>A field part 6 wide whose top runs from depth above its centre, on the left, to
        /// rise above that, on the right.</summary>
        void Part(Transform parts, int index, float x, float y, float rise, float depth = 1)
        {
            var part = Obj(Constants._fieldPt + index, parts, x, y);
            part.tag = Constants.tagField;
            // The mesh holds four corners and no triangles: (3, depth+rise), (-3, depth), (-3, -1)
            // and (3, -1).
            part.AddComponent<MeshFilter>().sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(3, depth + rise, 0), new Vector3(-3, depth, 0), new Vector3(-3, -1, 0), new Vector3(3, -1, 0) }
            };
            part.AddComponent<MeshRenderer>().sharedMaterial = theme.GrassUpMat;
            // The solid ground is a flat 6 by 0.2 box at the top's mid-height, so on a slope it
            // sits between the two ends: depth 1 and rise 1 put it at 1.5.
            var ground = Obj("Ground", part.transform, 0, depth + rise / 2);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(6, 0.2f);
        }

        static BoxCollider2D Trigger(GameObject go, float w, float h)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            box.isTrigger = true;
            return box;
        }

        void Play(string name)
        {
            var piece = Piece(name, "Levels", 5, 2.5f);
            var parts = Obj(Constants._fieldPartHolder, piece).transform;
            // The part tops work out as follows: part 1 at y -1 with depth 1 is level at 0, part 2
            // climbs from 0 to 1, and part 3 at y 0 stays at 1. Together the parts span x -9 to 9.
            Part(parts, 1, -6, -1, 0);
            Part(parts, 2, 0, -1, 1);
            Part(parts, 3, 6, 0, 0);
            // BallPos sits at height 0, on the left field's top.
            Obj("BallPos", piece, -7, 0);
            var coins = Obj("Coins", piece, 0, 2.5f).transform;
            for (int i = 1; i <= 3; i++)
            {
                // Inside the holder at (0, 2.5), the coins step right and up: (-1.5, 3), (0, 3.5)
                // and (1.5, 4).
                var coin = Obj("Coin" + i, coins, -3 + 1.5f * i, 0.5f * i);
                coin.tag = Constants.tagCoin;
                coin.AddComponent<Animator>();
                Trigger(coin, 0.5f, 0.5f);
            }
            var carrot = Obj("Carrot", piece, 4, 3.5f);
            carrot.tag = Constants.tagCarrot;
            Trigger(carrot, 0.5f, 0.8f);

            // The flag group stands on part 3, whose top is at 1. Its children are placed from
            // there: the completion trigger at height 0.8 and the flag's 3-tall collider from 1 to
            // 4.
            var flagParent = Obj("FlagParent", piece, 7, 1).transform;
            var flag = Obj("Flag", flagParent, 0, 1.5f);
            flag.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 3);
            Obj("HoleUnder", flagParent, 0, -0.3f);
            Obj("FlagSign", flagParent, 0.5f, 2.5f).AddComponent<Animator>();
            Trigger(Obj("LevelCompleteCollider", flagParent, 0, -0.2f), 0.4f, 0.2f);
            var bottom = Obj(Constants._flagBottom, piece, 7, 0.6f);
            // The tag uses the same constant as the object's name.
            bottom.tag = Constants._flagBottom;
            Trigger(bottom, 0.4f, 0.2f);

            var rabbits = Obj("RabbitsHolder", piece, 3, 1.2f);
            Animator BackRabbit(string n, float x)
            {
                var r = Obj(n, rabbits.transform, x, 0);
                // The sprite is a blank 64 by 64 texture named after the rabbit, with its pivot at
                // the centre.
                r.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(64, 64) { name = n }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                return r.AddComponent<Animator>();
            }
            Wire(rabbits.AddComponent<RabbitsBackHolder>(), new
            {
                rabbitCard = BackRabbit("RabbitCard", -1), rabbitClap = BackRabbit("RabbitClap", 0), rabbitClapJump = BackRabbit("RabbitClapJump", 1)
            });
            Environment(piece);
        }

        /// <summary>The right field's centre lies depth below the piece's left edge.</summary>
        void Between(string name, float fall, float bottom, float depth)
        {
            var piece = Piece(name, "BtwLevels", 4, bottom);
            var parts = Obj(Constants._fieldPartHolder, piece).transform;
            // Part 1 spans x -6 to 0 with its top at 0. Part 2 is lowered by depth and also given
            // that depth, so its top starts at 0 too and ends at -fall. For Btw4 (fall 2, depth 3)
            // it runs from 0 to -2, and its lowest corner at -4 sits half a unit above the bottom
            // marker at -4.5.
            Part(parts, 1, -3, -1, 0);
            Part(parts, 2, 3, -depth, -fall, depth);
            Environment(piece);
        }

        /// <summary>Scenery layers scrolled by ParallaxMaker; the clouds sway.</summary>
        void Environment(Transform piece)
        {
            var env = Obj("Environment", piece).transform;
            Transform Layer(string n, float y, Material mat)
            {
                var layer = Obj(n, env, 0, y);
                layer.AddComponent<MeshRenderer>().sharedMaterial = mat;
                return layer.transform;
            }
            Layer("BackPane", 3, theme.BackGMat);
            var mountains = Layer("Mountains", 2, theme.EnvironMat1);
            var backHills = Layer("BackHills", 1, theme.BackHills1);
            var frontHills = Layer("FrontHills", 0.5f, theme.FrontHills1);
            var trees = Layer("Trees", 1.5f, theme.EnvironMat2);
            // Only the clouds get SmoothMover, with amplitude 0.5 and period 2.
            Wire(Layer("Clouds", 5, theme.EnvironMat3).gameObject.AddComponent<SmoothMover>(), new { amplitude = 0.5f, period = 2f });

            var settings = ScriptableObject.CreateInstance<ParallaxSettings>();
            // The scroll factors grow toward the front, from mountains at 0.2 to front hills at
            // 0.8.
            Wire(settings, new
            {
                speed = 0.5f,
                parallaxFactor = new[] { (ParallaxElementType.Mountain, 0.2f), (ParallaxElementType.BackHills, 0.4f), (ParallaxElementType.Trees, 0.6f), (ParallaxElementType.FrontHills, 0.8f) }
                    .Select(f => New<ParallaxFactor>(new { type = f.Item1, scrollFactor = f.Item2 })).ToList()
            });
            ParallaxMaker.ParallaxElement Element(ParallaxElementType type, Transform layer) =>
                Wire(new ParallaxMaker.ParallaxElement(), new { type, objects = new List<Transform> { layer } });
            // The back pane and the clouds are not among the elements, so ParallaxMaker does not
            // scroll them.
            Wire(env.gameObject.AddComponent<ParallaxMaker>(), new
            {
                parallaxSettings = settings,
                elements = new List<ParallaxMaker.ParallaxElement>
                {
                    Element(ParallaxElementType.Mountain, mountains), Element(ParallaxElementType.BackHills, backHills),
                    Element(ParallaxElementType.Trees, trees), Element(ParallaxElementType.FrontHills, frontHills)
                }
            });
        }
    }
}
