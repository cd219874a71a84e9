/*
 * Drives the aiming cursor around the ball as a small state machine. PunchCursor is ticked every
 * frame by Zenject and holds the current PunchState. Each ChangeState stops the old state and asks
 * PunchStateFactory to build a fresh one. The cursor dots are the mesh renderers under the
 * direction holder's first child, and all states share them: the rotate state swings the holder
 * between two angles, the power state pulses the dots' alpha to set PowerCooficient, and the
 * not-shown state hides the holder.
 */
namespace SolraVio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ModestTree;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;


    public class PunchCursor : ITickable, IInitializable
    {
        private readonly SceneObjSettings sceneSettings;
        private readonly PunchStateFactory stateFactory;
        public PunchCursor(SceneObjSettings sceneSettings, PunchStateFactory stateFactory)
        {
            this.sceneSettings = sceneSettings;
            this.stateFactory = stateFactory;
        }


        #region Fields
        /// <summary>
        /// Filled once in Initialize in child order, so index 0 is the first child; the states and
        /// ThemesController reach it through CursorDots.
        /// </summary>
        List<MeshRenderer> cursorDots = new List<MeshRenderer>();
        PunchState state;
        PunchStates currentState;
        Transform lastCursorDot;
        #endregion

        [Serializable]
        public class SceneObjSettings
        {
            [SerializeField]
            GameObject punchDirHolder;
            public GameObject PunchDirHolder { get { return punchDirHolder; } }
        }

        #region Properties
        /// <summary>
        /// The power state sets this to the 1-based index of the dot it last changed, so it runs
        /// from 1 to the dot count.
        /// </summary>
        public int PowerCooficient { get; set; }
        public Transform PunchDirHolder { get { return sceneSettings.PunchDirHolder.transform; } }
        public List<MeshRenderer> CursorDots { get { return cursorDots; } }
        public PunchStates CurrentState { get { return currentState; } }
        public Transform LastCursotDot { get { return lastCursorDot; } }
        #endregion




        #region Methods IInit
        /// <summary>
        /// Entering NotShown right away hides the holder at start-up. The holder's first child
        /// needs at least one child, because the last dot is read by index after the loop.
        /// </summary>
        public void Initialize()
        {
            foreach (Transform t in sceneSettings.PunchDirHolder.transform.GetChild(0))
            {
                cursorDots.Add(t.GetComponent<MeshRenderer>());
            }
            ChangeState(PunchStates.NotShown);

            lastCursorDot = cursorDots[cursorDots.Count - 1].transform;
        }
        #endregion

        #region Methods ITickable
        /// <summary>
        /// Initialize must run before the first tick, because state is only assigned by
        /// ChangeState.
        /// </summary>
        public void Tick()
        {
            state.Update();

        }
        #endregion

        /// <summary>
        /// The old state is stopped before the new one is created. constructorArgs go to Zenject as
        /// extra constructor arguments on top of what the container injects. currentState already
        /// holds the new value when Start runs.
        /// </summary>
        public void ChangeState(PunchStates state, params object[] constructorArgs)
        {
            if (this.state != null)
            {
                this.state.Stop();
            }
            currentState = state;
            this.state = stateFactory.Create(state, constructorArgs);
            this.state.Start();
        }


    }


    public enum PunchStates
    {
        Power,
        Rotate,
        NotShown
    }

    public class PunchStateFactory
    {
        readonly DiContainer container;
        public PunchStateFactory(DiContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Each call makes a new state object through the container, so fields such as timers and
        /// flags start from their defaults. An enum value with no case fails the assert and returns
        /// null.
        /// </summary>
        public PunchState Create(PunchStates state, params object[] constructorArgs)
        {
            switch (state)
            {
                case PunchStates.Power:
                    return container.Instantiate<PunchStatePower>(constructorArgs);

                case PunchStates.Rotate:
                    return container.Instantiate<PunchStateRotate>(constructorArgs);

                case PunchStates.NotShown:
                    return container.Instantiate<PunchStateNotShown>(constructorArgs);
            }

            Assert.That(false);
            return null;
        }
    }

    /// <summary>
    /// Start runs once on entry, Update on every tick while the state is current, and Stop on exit;
    /// the cursor reference gives access to the shared dots and holder.
    /// </summary>
    public abstract class PunchState
    {
        protected PunchCursor punchCursor;

        public PunchState(PunchCursor punchCursor)
        {
            this.punchCursor = punchCursor;
        }

        public abstract void Start();
        public abstract void Update();
        public virtual void Stop() { }


    }

    /// <summary>
    /// Pulses the cursor dots up and down in brightness; the dot reached sets the shot power.
    /// </summary>
    public class PunchStatePower : PunchState
    {
        const float alphaCursorDot = 0.6f;
        bool isPowerUp;
        int countCursorDots;
        public PunchStatePower(PunchCursor punchCursor) : base(punchCursor)
        {

        }
        public override void Start()
        {

            countCursorDots = punchCursor.CursorDots.Count;
            isPowerUp = true;
        }

        /// <summary>
        /// Steps the animation at most once per interval (0.1 s) rather than every frame. nextTime
        /// starts at 0, so the first tick steps at once.
        /// </summary>
        public override void Update()
        {
            if (Time.time >= nextTime) {
                nextTime = Time.time + interval;
                AnimPower();
                  }
        }

        float nextTime;
        const float interval = 0.1f;
        /// <summary>
        /// Going up, each step makes the lowest dot whose alpha is not 1 fully opaque; going down,
        /// each step dims the highest dot not yet at 0.6. Example with 3 dots below 1: dots 0, 1, 2
        /// light with PowerCooficient 1, 2, 3; the next step finds none and flips; then dots 2, 1,
        /// 0 dim, giving 3, 2, 1. Alpha is compared exactly, so only alphas of 1 and 0.6 count as
        /// done.
        /// </summary>
        void AnimPower()
        {
            if (isPowerUp)
            {
                int counter = 0;
                for (int i = 0; i < countCursorDots; i++)
                {
                    var dotMat = punchCursor.CursorDots[i].material;
                    if (dotMat.color.a != 1)
                    {
                        counter++;
                        dotMat.ColorSetAlpha(1);

                        punchCursor.PowerCooficient = i + 1;
                        break;
                    }
                }

                // A step that changes no dot only flips direction, so each end of the cycle holds
                // for one extra interval.
                if (counter == 0) isPowerUp = false;
            }
            else if (isPowerUp == false)
            {

                int counter = 0;
                for (int i = countCursorDots - 1; i >= 0; i--)
                {
                    var dotMat = punchCursor.CursorDots[i].material;
                    if (dotMat.color.a != alphaCursorDot)
                    {
                        counter++;
                        dotMat.ColorSetAlpha(alphaCursorDot);

                        punchCursor.PowerCooficient = i + 1;
                        break;
                    }
                }
                if (counter == 0) isPowerUp = true;
            }

        }
    }

    /// <summary>
    /// Only hides the holder; the rotate state's Start is where it is shown again.
    /// </summary>
    public class PunchStateNotShown : PunchState
    {
        public PunchStateNotShown(PunchCursor punchCursor) : base(punchCursor)
        {
        }

        public override void Start()
        {
            // Hiding the holder also hides all the dots, since they sit under it.
            punchCursor.PunchDirHolder.gameObject.SetActive(false);
        }

        public override void Update()
        {
        }
    }

    public class PunchStateRotate : PunchState
    {
        /// <summary>
        /// Inspector values for the swing: the two z angles in degrees, the oscillation speed and
        /// the dot alpha shown while aiming.
        /// </summary>
        [Serializable]
        public class Settings
        {
            [SerializeField]
            float angleStart;
            [SerializeField]
            float angleEnd;
            [SerializeField]
            float rotateSpeed;
            [Range(0f, 1f)]
            [SerializeField]
            float dotOpacity;
            #region Properties
            public float AngleStart { get { return angleStart; } }
            public float AngleEnd { get { return angleEnd; } }
            public float RotateSpeed { get { return rotateSpeed; } }
            public float DotOpacity { get { return dotOpacity; } }
            #endregion
        }
        Settings settings;
        Transform punchDirHolder;
        /// <summary>
        /// Both keep the holder's x and y angles from Start and differ only in z.
        /// </summary>
        Quaternion qStart, qEnd; // use to lerp rotation
        Ball ball;
        bool canRotate;

        public PunchStateRotate(Settings settings, PunchCursor punchCursor, Ball ball) : base(punchCursor)
        {
            this.settings = settings;
            this.ball = ball;
            punchDirHolder = this.punchCursor.PunchDirHolder;
        }

        /// <summary>
        /// The holder is moved to the ball, turned to AngleEnd and then shown. This matches the
        /// first Lerp factor of 1, so it does not jump on the first tick. Each dot keeps its RGB
        /// but gets DotOpacity as its alpha.
        /// </summary>
        public override void Start()
        {
            qStart = Quaternion.Euler(punchDirHolder.eulerAngles.x, punchDirHolder.eulerAngles.y, settings.AngleStart);
            qEnd = Quaternion.Euler(punchDirHolder.eulerAngles.x, punchDirHolder.eulerAngles.y, settings.AngleEnd);

            punchDirHolder.SetPos2D(ball.TransBall.position);
            punchDirHolder.SetAngleZ(settings.AngleEnd);
            punchDirHolder.gameObject.SetActive(true);
            foreach (var item in punchCursor.CursorDots)
            {
                Material mat = item.material;
                Color col = mat.color;
                mat.color = new Color(col.r, col.g, col.b, settings.DotOpacity);
            }

            canRotate = true;
        }

        IEnumerator WaitAndRotateAllow(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            canRotate = true;
        }

        public override void Update()
        {
            if (canRotate)
            {

                AngleChange();
            }
        }

        /// <summary>
        /// Zeroing startTime restarts the oscillation at its end angle if rotation resumes.
        /// </summary>
        public override void Stop()
        {
            canRotate = false;
            startTime = 0f;
        }

        float startTime;
        private void AngleChange()
        {
            startTime += Time.deltaTime;
            // (sin(t·speed + π/2) + 1) / 2 equals (cos(t·speed) + 1) / 2, which swings 1→0→1. At t
            // = 0 the holder sits at qEnd. With RotateSpeed 2 it reaches qStart after π/2 ≈ 1.57 s
            // and is back at qEnd after π ≈ 3.14 s.
            punchDirHolder.rotation = Quaternion.Lerp(qStart, qEnd, (Mathf.Sin(startTime * settings.RotateSpeed + (Mathf.PI / 2)) + 1) / 2);
        }
    }
}
