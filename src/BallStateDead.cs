/*
 * Final ball state: on Start it hides the ball through SetInActive and leaves the trail detached,
 * while Update and Stop do nothing.
 */
using UnityEngine;


namespace SolraVio
{
    public class BallStateDead : BallState
    {
        private readonly Settings settings;
        private readonly SceneObjSettings scSettings;


        public BallStateDead(Settings settings, SceneObjSettings scSettings, Ball ball) : base (ball)
        {
            this.settings = settings;
            this.scSettings = scSettings;
        }        
        public override void Start()
        {
            ball.SetInActive();
            ball.Trails.transform.parent = null;
        }        
        public override void Update()
        {
        }
        public override void Stop() { }

        /// <summary>
        /// Inspector references to a hurt animator and its sprite renderer.
        /// </summary>
        [System.Serializable]
        public class SceneObjSettings
        {
            [SerializeField]
            private Animator hurt;
            [SerializeField]
            private SpriteRenderer hurtSpriteRen;


            public Animator Hurt => hurt;
            public SpriteRenderer HurtSpriteRen => hurtSpriteRen;
        }


        /// <summary>
        /// Configurable last sprite and an animator parameter name, which defaults to "IsHurt".
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            [SerializeField]
            Sprite lastPic;
            [SerializeField]
            string animKeyIsHurt = "IsHurt";

            public Sprite LastPic => lastPic;
            public string AnimKeyIsHurt => animKeyIsHurt;
        }
    }
}
