/*
 * Lines up UI elements from the first one: each later RectTransform is placed one gap beyond the
 * one before. For example, with gap (10, 0) and the first at x = 5, the others go to 15, 25 and so
 * on.
 */
namespace SolraVio
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class UIDesignHelper : MonoBehaviour
    {
        public Vector2 gap;

        public RectTransform[] array;
        
        public void AlignFromFirst()
        {
            if (array == null || array.Length == 0)
            {
                Debug.LogError("Array is null");
                return;
            }
            var pos = array[0].anchoredPosition;

            for (var i = 0; i < array.Length; i++)
            {
                Debug.Log("I: " + array[i].name);
                if (i > 0)
                {
                    array[i].anchoredPosition = pos;
                }
                pos = new Vector2(pos.x + gap.x, pos.y + gap.y);
            }
        }
    }

}
