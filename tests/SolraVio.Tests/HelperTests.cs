/*
 * Checks the static helpers in Tools, and the transform, material and string extensions, against
 * small cases worked out by hand. Each test runs inside a Play scene, so logging, resources and
 * GameObjects are available to them.
 */
using UnityEngine;
using Xunit;

namespace SolraVio.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ToolsComputeWhatTheirCommentsSay()
        {
            using var play = new Play();
            // The first run of digits is read up to the next non-digit, so "lvl12_3" gives 12. A
            // string with no digits yields 0 and logs the parse failure checked below.
            Assert.Equal(12, Tools.GetIntFromString("lvl12_3"));
            Assert.Equal(0, Tools.GetIntFromString("level"));
            Assert.True(play.Logged("Can't parse integer value from string level"));
            // 50 is 25% of 200. 80 of 50 would be 160%, and the expected 100 shows that the result
            // is capped.
            Assert.Equal(25, Tools.GetPrecentage(200, 50));
            Assert.Equal(100, Tools.GetPrecentage(50, 80));
            // Between returns the text after the start marker up to the last end marker, so the
            // inner dot is kept. With no end marker it returns an empty string.
            Assert.Equal("x.y", Tools.Between("a/x.y.png", "a/", "."));
            Assert.Equal("", Tools.Between("a/x", "a/", "."));
            Assert.Equal("c", Tools.After("a.b.c", "."));
            Assert.Equal(2.5f, Tools.GetAvarage(new[] { 2f, 3f }));
            Assert.True(Tools.IsOdd(3) && !Tools.IsOdd(4));
            // A chance of 100 must pass and a negative chance must fail, whatever the seeded
            // random draw is.
            Assert.True(Tools.IsRandomPass(100, 0, 100));
            Assert.False(Tools.IsRandomPass(-1, 0, 100));
            Assert.Equal("Snow", Tools.LoadFromRes<Texture2D>("Assets/SolraVio/Resources/Art/Snow.png").name);
        }

        [Fact]
        public void EdgesArePickedByCornerAndBySide()
        {
            using var play = new Play();
            var box = new GameObject("Box").transform;
            // Centre (1,1) with scale (2,4) spans x 0..2 and y -1..3, so the scale acts as full
            // width and height. That gives (0,3) for left-top and (2,-1) for right-bottom.
            box.position = new Vector3(1, 1, 0);
            box.localScale = new Vector3(2, 4, 1);
            Assert.Equal(new Vector2(0, 3), Tools.FindEdge(box, EdgesTypes.LeftTop));
            Assert.Equal(new Vector2(2, -1), Tools.FindEdge(box, EdgesTypes.RightBottom));

            Transform At(float x, float y)
            {
                var t = new GameObject("P").transform;
                t.position = new Vector3(x, y, 0);
                return t;
            }
            // Two pieces share the smallest x. LeftTop and Left both expect the higher one at
            // (0,2), and RightTop expects the higher of the two at x 10.
            var pieces = new[] { At(0, 0), At(0, 2), At(5, 1), At(10, 3), At(10, -1) };
            Assert.Same(pieces[1], Tools.FindEdgeTrans(pieces, Sides.LeftTop));
            Assert.Same(pieces[1], Tools.FindEdgeTrans(pieces, Sides.Left));
            Assert.Same(pieces[3], Tools.FindEdgeTrans(pieces, Sides.RightTop));
        }

        [Fact]
        public void TransformExtensionsKeepWhatTheySayTheyKeep()
        {
            using var play = new Play();
            var t = new GameObject("T").transform;
            t.position = new Vector3(1, 2, 3);
            // Only x and y are copied, so z stays 3.
            t.SetPos2D(new Vector3(4, 5, 9));
            Assert.Equal(new Vector3(4, 5, 3), t.position);
            t.AddPosVector3(new Vector3(1, 1, 1));
            Assert.Equal(new Vector3(5, 6, 4), t.position);
            Assert.Equal(new Vector3(0, 6, 4), t.ReturnPosX(0));
            t.localScale = new Vector3(1, 1, 7);
            // Only x and y take the value, and z keeps 7.
            t.SetScaleOneValue(2);
            Assert.Equal(new Vector3(2, 2, 7), t.localScale);
            var mat = new Material(Shader.Find("Standard")) { color = new Color(0, 0, 0, 0.5f) };
            mat.ColorSetWithoutAlpha(new Color(1, 1, 1, 1));
            Assert.Equal(new Color(1, 1, 1, 0.5f), mat.color);
            Assert.Equal("<color=olive>x</color>", "x".StrColored(DebugColors.olive));

            var deep = new GameObject("Deep").transform;
            deep.SetParent(new GameObject("A").transform);
            deep.parent.SetParent(t);
            // A, which holds the first Deep, is child 0 of t, and a second Deep sits directly
            // under t. Searching from t returns the direct child, so a shallower depth wins over
            // child order. Searching from A finds the nested one.
            var shallow = new GameObject("Deep").transform;
            shallow.SetParent(t);
            Assert.Same(shallow, t.FindDeepChild("Deep"));
            Assert.Same(deep, t.GetChild(0).FindDeepChild("Deep"));
        }
    }
}
