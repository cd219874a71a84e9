/*
 * Scrolls groups of scene objects sideways at different rates to give a parallax effect. Each
 * ParallaxElement holds the transforms of one type and records their starting local positions in
 * Start. While movement is enabled, Update looks up that type's scroll factor in the shared
 * ParallaxSettings and moves every object by speed times factor per second. SetInitPos puts
 * objects back at the recorded positions, so the positions must be recorded first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolraVio
{
    public class ParallaxMaker : MonoBehaviour
    {
        /// <summary>
        /// Shared settings read every frame: the global speed and the per-type factor list.
        /// </summary>
        [Tooltip("Camera to use for the parallax. Defaults to main camera.")]
        [SerializeField]
        ParallaxSettings parallaxSettings;
        [SerializeField]
        bool isMove;
        [SerializeField]
        List<ParallaxElement> elements; //視差効果を与えるオブジェクトのListです
        Vector3 initPos;

        public bool IsMove
        {
            set { isMove = value; }
        }

        void Start()
        {
            foreach (var e in elements)
            {
                e.Start();
            }
        }

        void Update()
        {
            if(isMove)
            {
                //視差スクロール処理
                foreach (var e in elements)
                {
                    var ps = parallaxSettings;
                    // Falls back to 1 when no entry matches the element's type, so an unlisted
                    // type scrolls at the full speed, and the first matching entry wins.
                    float factor = 1;
                    foreach (var pf in ps.ParallaxFactorObj)
                    {
                        if (pf.type == e.type)
                        {
                            factor = pf.scrollFactor;
                            break;
                        }
                    }
                    e.Update(ps.Speed, factor);
                }
            }
            
        }

        public void RememberInitPos()
        {
            foreach (var e in elements)
            {
                e.Start();
            }
        }

        public void SetInitPos()
        {
            foreach (var e in elements)
            {
                e.SetInitPos();
            }
        }


        [System.Serializable]
        public class ParallaxElement
        {
            public ParallaxElementType type;
            [SerializeField]
            List<Transform> objects;     //同じタイプの視差効果を与えるオブジェクト
            List<Vector3> initPoses = new List<Vector3>();
                
            public void Start()
            {
                foreach (var o in objects)
                {
                    initPoses.Add(o.localPosition);
                }
            }

            public void Update(float speed, float scrollFactor)
            {
                foreach (var o in objects)
                {
                    if (o != null)
                    {
                        // With speed 0.5 and factor 0.2, an object moves 0.1 units per second to
                        // the right along its own local axes, whatever the frame rate.
                        o.transform.Translate(Vector3.right * Time.deltaTime * speed * scrollFactor);
                    }
                }
            }

            public void SetInitPos()
            {
                for(int i = 0; i < objects.Count; i ++)
                {
                    if (objects[i] != null)
                    {
                        // Positions are matched by index, so the objects list must keep its order
                        // between recording and restoring.
                        objects[i].localPosition = initPoses[i];
                    }
                }
            }
        }   //end class ParallaxElement

    }

}
