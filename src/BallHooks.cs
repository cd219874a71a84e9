/*
 * MonoBehaviour on the ball object that relays Unity's 2D trigger and collision callbacks into
 * static events. This lets plain classes such as Ball react to physics contacts.
 */
using UnityEngine;


namespace SolraVio
{
    public class BallHooks : MonoBehaviour
    {
        /// <summary>
        /// Static events are shared by every BallHooks instance, so subscribers hear all of them.
        /// </summary>
        public static event BallHooksCollider TriggerEnter2D;
        public static event BallHooksCollision CollisionEnter2D;
        public static event BallHooksCollision CollisionExit2D;

        public delegate void BallHooksCollider(Collider2D other);
        public delegate void BallHooksCollision(Collision2D other);

        public void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEnter2D(other);
        }
        private void OnCollisionEnter2D(Collision2D coll)
        {
            CollisionEnter2D(coll);
        }
        private void OnCollisionExit2D(Collision2D coll)
        {
            CollisionExit2D(coll);
        }
    }

}
