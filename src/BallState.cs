/*
 * Abstract base for ball states: each holds the Ball it controls and must implement Update. It may
 * also override the lifecycle and physics callbacks, which do nothing by default.
 */
using UnityEngine;


namespace SolraVio
{
    public abstract class BallState
    {
        protected Ball ball;

        public BallState(Ball ball)
        {
            this.ball = ball;
        }

        //state logic
        public abstract void Update();
        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void OnTriggerEnter2D(Collider2D other) { }
        public virtual void OnCollisionEnter2D(Collision2D other) { }
        public virtual void OnCollisionExit2D(Collision2D other) { }
    }
}
