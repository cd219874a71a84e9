using System.Collections.Generic;
using UnityEngine;

namespace SolraVio
{
    /// <summary>
    /// The ball's trail: while emit is on, each frame adds the object's position to the path;
    /// Clear empties it.
    /// </summary>
    public class TrailMaker : MonoBehaviour
    {
        public bool emit;

        private readonly List<Vector3> points = new List<Vector3>();

        public List<Vector3> Points { get { return points; } }

        private void Update()
        {
            if (emit)
            {
                points.Add(transform.position);
            }
        }

        public void Clear()
        {
            points.Clear();
        }
    }
}
