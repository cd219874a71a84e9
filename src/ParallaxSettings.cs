/*
 * Asset holding the parallax scroll speed and a factor per element type. ParallaxMaker multiplies
 * the two each frame to set how fast each group moves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolraVio
{
    public class ParallaxSettings : ScriptableObject
    {
        [Range(0, 1)]
        [SerializeField]
        float speed = 0;                //背景スクロールの速度
        public float Speed
        {
            get { return speed; }
        }

        [SerializeField]
        List<ParallaxFactor> parallaxFactor;
        public List<ParallaxFactor> ParallaxFactorObj
        {
            get { return parallaxFactor; }
        }
    }


    /// <summary>
    /// Pairs an element type with its multiplier, and the inspector keeps the multiplier between 0
    /// and 1.
    /// </summary>
    [System.Serializable]
    public class ParallaxFactor
    {
        //parallaxElementの種類
        public ParallaxElementType type;

        //スクロール要素
        [Range(0, 1)]
        public float scrollFactor;
    }
}
