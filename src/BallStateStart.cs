/*
 * Resting state used at each new spot. Start freezes the ball as kinematic with zero velocity,
 * turns off and clears the trail, reactivates the object, sets alpha to 0 and places the ball
 * above the level's ball position.
 */
using UnityEngine;


namespace SolraVio {

    public class BallStateStart : BallState
    {
        private readonly LevelsManager levels;
        private readonly AsyncProcessor asyncProc;


        public BallStateStart(Ball ball, LevelsManager levels, AsyncProcessor asyncProc) : base(ball)
        {
            this.levels = levels;
            this.asyncProc = asyncProc;
        }
        public override void Start()
        {
            ball.RigidBall.isKinematic = true;
            ball.RigidBall.velocity = Vector2.zero;
            ball.Trails.emit = false;
            ball.Trails.Clear();
            ball.TransBall.gameObject.SetActive(true);

            // Alpha 0 makes Ball.isActive false until alpha is set back to 1.
            ball.SetAlpha(0);

            Vector3 pos = levels.CurrentLevel.BallPos;
            // Raised by half the radius; e.g. BallPos (2, 1) with Radius 0.4 puts the ball at (2,
            // 1.2).
            ball.TransBall.SetPos2D(new Vector2(pos.x, pos.y + ball.Radius / 2));
            ball.AuSource.volume = 1;
        }
        public override void Update()
        {
        }        
        public override void Stop()
        {
        }
    }
}
