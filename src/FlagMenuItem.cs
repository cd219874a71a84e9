/*
 * Serializable data for one flag in the flag shop, exposed read-only. It holds an id, a sprite, an
 * animation, a price (100 unless set) and a tint (white unless set).
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using SmartLocalization;

namespace SolraVio
{
    [Serializable]
    public class FlagMenuItem
    {
        /// <summary>
        /// The spawner copies this id to the button, which uses it as the key for saved unlock and
        /// selection state.
        /// </summary>
        [SerializeField] private int flagId;
        [SerializeField] private Sprite image;
        [SerializeField] private AnimationClip flagAnim;
        [SerializeField] private int flagPrice = 100;
        [SerializeField] private Color flagColor = Color.white;
        public int FlagId => flagId;
        public int FlagPrice => flagPrice;
        public Sprite Image => image;
        public Color FlagColor => flagColor;
        public AnimationClip FlagAnim => flagAnim;
    }
}
