/*
 * Wraps the ball's scene objects and drives its behaviour through a swappable state object.
 * Zenject calls Initialize, which measures the ball and subscribes to the static BallHooks
 * collision events and the new-spot game event; Dispose removes those same subscriptions. Each
 * frame Tick forwards to the current state, and collision callbacks are forwarded the same way,
 * with the last contact point stored for the ground check. ChangeState stops the old state before
 * building and starting the new one through the factory, and every new spot resets the ball to the
 * Start state.
 */
using System;
using UnityEngine;
using Zenject;


namespace SolraVio
{
    public class Ball : ITickable, IInitializable, IDisposable
    {
        private readonly SceneObjSettings sceneSettings;
        private readonly BallStateFactory stateFactory;
        private BallState state;

        private float height;
        private Vector2 hitPoint;

        /// <summary>
        /// True while the ball's centre is less than height / 1.3 above the last contact point;
        /// e.g. with a world height of 1.3 the ball counts as grounded while it is under 1 unit
        /// above that point.
        /// </summary>
        public bool IsOnGround => Position.y - hitPoint.y < height / 1.3f;
        /// <summary>
        /// Visibility is read from the shared material's alpha, so this is true only when alpha is
        /// exactly 1; SetAlpha writes the same shared material, so the change also reaches any
        /// other renderer using it.
        /// </summary>
        public bool isActive => sceneSettings.MeshRen.sharedMaterial.color.a == 1;


        public Ball(SceneObjSettings sceneSettings, BallStateFactory stateFactory)
        {
            this.stateFactory = stateFactory;
            this.sceneSettings = sceneSettings;
        }
        public void Initialize()
        {
            // Radius comes from the transform's local x scale, not from the collider.
            Radius = TransBall.localScale.x;
            // World-space height along y, used only by IsOnGround.
            height = Tools.GetWorldSize(sceneSettings.BallObj).y;

            // The hook events are static, so this instance hears collisions from any BallHooks
            // component; Dispose must remove each handler added here.
            GameEvent.OnNewSpot += NewSpot;
            BallHooks.TriggerEnter2D += OnTriggerEnter2D;
            BallHooks.CollisionEnter2D += OnCollisionEnter2D;
            BallHooks.CollisionExit2D += OnCollisionExit2D;
        }
        public void Dispose()
        {
            GameEvent.OnNewSpot -= NewSpot;
            BallHooks.TriggerEnter2D -= OnTriggerEnter2D;
            BallHooks.CollisionEnter2D -= OnCollisionEnter2D;
            BallHooks.CollisionExit2D -= OnCollisionExit2D;
        }
        public Rigidbody2D RigidBall => sceneSettings.RigidBody;
        public Collider2D ColliderBall => sceneSettings.ColliderBall;
        public float Radius { get; private set; }
        public TrailMaker Trails => sceneSettings.Trail;
        public Transform TransBall => sceneSettings.BallObj;
        public int CoinsChipIn { get; set; }
        public AudioSource AuSource => sceneSettings.AuSource;

        public Vector3 Position
        {
            get { return sceneSettings.BallObj.position; }
            set { sceneSettings.BallObj.position = value; }
        }
        public Quaternion Rotation
        {
            get { return sceneSettings.BallObj.rotation; }
            set { sceneSettings.BallObj.rotation = value; }
        }


        public void Tick()
        {
            state.Update();
        }
        public void SetInActive()
        {
            // Detaching the trail first keeps it out of the ball's hierarchy, so deactivating the
            // ball does not deactivate the trail with it.
            Trails.transform.parent = null;
            TransBall.gameObject.SetActive(false);
        }
        public void SetAlpha(int alpha)
        {
            // The parameter is an int, so callers can only pass whole values such as the 0 used by
            // BallStateStart.
            sceneSettings.MeshRen.sharedMaterial.color = sceneSettings.MeshRen.sharedMaterial.color.ReturnColorWithAlpha(alpha);
        }
        public void ClearTrail()
        {
            sceneSettings.Trail.Clear();
        }

        // handling collision
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other != null && state != null)
            {
                state.OnTriggerEnter2D(other);
            }
        }
        private void OnCollisionEnter2D(Collision2D coll)
        {
            // Each iteration overwrites hitPoint, so only the last contact in the list is kept.
            foreach (ContactPoint2D contact in coll.contacts)
            {
                hitPoint = contact.point;
            }
            state.OnCollisionEnter2D(coll);
        }
        private void OnCollisionExit2D(Collision2D coll)
        {
            state.OnCollisionExit2D(coll);
        }
        private void NewSpot()
        {
            ChangeState(BallStates.Start);
        }

        /// <summary>
        /// The previous state's Stop runs before the new state is created; constructorArgs go to
        /// the factory as extra constructor arguments for the new state.
        /// </summary>
        public void ChangeState(BallStates state, params object[] constructorArgs)
        {
            if (this.state != null)
            {
                this.state.Stop();
            }

            this.state = stateFactory.Create(state, constructorArgs);
            this.state.Start();
        }


        /// <summary>
        /// Inspector-assigned references to the ball's scene components, exposed read-only.
        /// </summary>
        [System.Serializable]
        public class SceneObjSettings
        {
            [SerializeField]
            Transform ballObj;
            [SerializeField]
            BallHooks ballHooks;
            [SerializeField]
            MeshRenderer meshRen;
            [SerializeField]
            Collider2D colliderBall;
            [SerializeField]
            Rigidbody2D rigidBody;
            [SerializeField]
            AudioSource auSource;
            [SerializeField]
            TrailMaker trail;

            public Transform BallObj => ballObj;
            public BallHooks BallHooks => ballHooks;
            public MeshRenderer MeshRen => meshRen;
            public Collider2D ColliderBall => colliderBall;
            public Rigidbody2D RigidBody => rigidBody;
            public AudioSource AuSource => auSource;
            public TrailMaker Trail => trail;
        }
    }
}
