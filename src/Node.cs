/*
 * Holds a 3D position, a distance value that starts at -0.3, and an array of 11 empty subNode
 * slots; Invalidate puts the distance back to that same -0.3 start value.
 */
using UnityEngine;

[System.Serializable]
public class Node
{
    public Vector3 position;
    public float distanceFromStart = -0.3f;
    public Spline.subNode[] subNodes = new Spline.subNode[11];

    public Node(Vector3 position)
    {
        this.position = position;
    }

    public void Invalidate()
    {
        distanceFromStart = -0.3f;
    }
}
