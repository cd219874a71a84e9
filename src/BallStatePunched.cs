/*
 * Ball state for the flight after a punch. Start runs a coroutine on the AsyncProcessor that
 * resets per-shot flags, reattaches and clears the trail, aims the ball at the cursor's last dot
 * and applies an impulse scaled by the cursor's power. While flying, Update keeps the velocity
 * from before each contact, and the collision handlers use it to decide whether to play a ground
 * sound. Trigger contacts collect coins and carrots, complete the level, or fire shot-quality
 * signals at the flag. Stop restarts the current level through the LevelsManager.
 */
using UnityEngine;
using System.Collections;
using Zenject;


namespace SolraVio
{
    public class BallStatePunched : BallState
    {
        private readonly Settings settings;
        private readonly SceneObjSettings scSettings;
        private PunchCursor punchCursor;
        private readonly LevelsManager levelManager;
        private readonly AsyncProcessor asyncProcessor;
        private readonly GameInfo gameInfo;
        private readonly ThemesController themeCtrl;
        /// <summary>
        /// Set when the ball hits a ground-like collider away from its start point; at the flag it
        /// separates a perfect shot from an ordinary one.
        /// </summary>
        private bool isGroundTouch;
        private Vector2 lastVelocity;
        /// <summary>
        /// False while the ball is in contact, so lastVelocity keeps the velocity from just before
        /// impact.
        /// </summary>
        private bool canMeasure;
        /// <summary>
        /// Seconds since the last ground contact; it starts at BallSoundFrequency, so the first
        /// impact of a shot can play a sound.
        /// </summary>
        private float timeNoFallSound;
        private float nextTime;
        /// <summary>
        /// Carrot flag for this shot only, kept apart from gameInfo.isGotCarrot.
        /// </summary>
        private bool isGotCarrot;
        private bool isTrailCleared;
        private readonly AudioPlayer auPlayer;
        private readonly CameraCtrl.SceneObjSettings camScSettings;
        private readonly SignalCatchCarrot signalCatchCarr;
        private readonly SignalSuccessfulShot signalSuccesShot;
        private readonly SignalPerfectShot signalPerfectShot;
        private readonly SignalFlagBottomTouch signalFlagTouch;
        private readonly SignalLvlComplete signalLvlComplete;
        private readonly ParticlesManager particlesManager;
        /// <summary>
        /// Filled by field injection rather than through the constructor.
        /// </summary>
        [Inject]
        private MenuHandler menuHandler;


        public BallStatePunched(Settings settings, SceneObjSettings scSettings, Ball ball, PunchCursor punchCursor, LevelsManager lvlManager, AsyncProcessor asyncProcessor,
            GameInfo gameInfo, AudioPlayer auPlayer, CameraCtrl.SceneObjSettings camScSettings, SignalCatchCarrot signalCatchCarr, SignalSuccessfulShot signalSuccesShot,
            SignalPerfectShot signalPerfectShot, SignalFlagBottomTouch signalFlagTouch, SignalLvlComplete signalLvlComplete, ParticlesManager particlesManager, ThemesController themeCtrl) : base(ball)
        {
            this.settings = settings;
            this.scSettings = scSettings;
            this.punchCursor = punchCursor;
            this.levelManager = lvlManager;
            this.asyncProcessor = asyncProcessor;
            this.gameInfo = gameInfo;
            this.auPlayer = auPlayer;
            this.camScSettings = camScSettings;
            this.signalCatchCarr = signalCatchCarr;
            this.signalSuccesShot = signalSuccesShot;
            this.signalPerfectShot = signalPerfectShot;
            this.signalFlagTouch = signalFlagTouch;
            this.signalLvlComplete = signalLvlComplete;
            this.particlesManager = particlesManager;
            this.themeCtrl = themeCtrl;
        }        
        public override void Start()
        {
            asyncProcessor.StartCoroutine(IEStart());
        }
        private IEnumerator IEStart()
        {
            // Per-shot flags are reset here because Start runs once for each punch.
            isTrailCleared = false;
            isGotCarrot = false;
            timeNoFallSound = settings.BallSoundFrequency;
            canMeasure = true;
            isGroundTouch = false;
            // The trail is parented to the ball and centred so it follows the flight, undoing the
            // detach done when the ball was hidden.
            ball.Trails.transform.parent = ball.TransBall;
            ball.Trails.transform.localPosition = Vector3.zero;
            ball.Trails.Clear();
            ball.Trails.emit = true;

            Vector2 diff = (punchCursor.LastCursotDot.position - ball.TransBall.position).normalized;
            // A direction of (0, 1) gives 90 degrees.
            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            // Rotating by the aim angle points the ball's local right axis at the cursor, which
            // the impulse below uses as its direction.
            ball.TransBall.rotation = Quaternion.Euler(0, 0, rot_z);

            // The body must be dynamic before AddForce, because kinematic bodies ignore forces.
            ball.RigidBall.isKinematic = false;
            // Impulse size is PunchForce times PowerCooficient, since transform.right is unit
            // length; e.g. a force of 10 and a coefficient of 0.5 give an impulse of 5 along the
            // aim.
            ball.RigidBall.AddForce(ball.TransBall.right * settings.PunchForce * punchCursor.PowerCooficient, ForceMode2D.Impulse);
            auPlayer.PlayOneShot(ball.AuSource, settings.JumpsClips[Tools.RandomInt(0, settings.JumpsClips.Length)]);
            // Any ground touch recorded in the first 0.02 s after launch is discarded by the reset
            // below.
            yield return new WaitForSeconds(0.02f);
            isGroundTouch = false;
        }        
        public override void Update()
        {
            // Accumulates even during contact; it is zeroed on each ground-like hit.
            timeNoFallSound += Time.deltaTime;
            if (canMeasure)
            {
                lastVelocity = ball.RigidBall.velocity;
            }
        }

        public override void OnTriggerEnter2D(Collider2D other)
        {
            // Colliders are matched by name or tag, and only the first matching branch runs.
            if (other.name == "LevelCompleteCollider")
            {
                ball.Trails.emit = false;
                auPlayer.PlayOneShot(scSettings.AuSource2, settings.InHoleClips[Tools.RandomInt(0, settings.InHoleClips.Length)]);
                signalLvlComplete.Fire();
            }
            else if (other.tag == Constants.tagBounds)
            {
                // Leaving the bounds freezes the ball by making it kinematic and raises the
                // out-of-bounds game event.
                ball.RigidBall.isKinematic = true;
                GameEvent.OnOutOfBounds();
            }
            else if (other.tag == Constants.tagCoin)
            {
                other.gameObject.SetActive(false);
                // The coin value comes from the current theme and is added to both the saved total
                // and this game's count; e.g. a value of 2 raises coinsInOneGame from 8 to 10, and
                // a saved best of 9 becomes 10.
                DataPrefsSaver.instance.CoinsCount += themeCtrl.CoinValue;
                auPlayer.PlayOneShot(ball.AuSource, settings.CoinSound);
                gameInfo.coinsInOneGame += themeCtrl.CoinValue;
                if (gameInfo.coinsInOneGame > DataPrefsSaver.instance.CoinsTOP)
                {
                    DataPrefsSaver.instance.CoinsTOP = gameInfo.coinsInOneGame;
                }
                Vector3 pos = other.transform.position;
                // The particle is placed 0.1 further along z than the picked item.
                particlesManager.PlayParticleSys(settings.ParticlePickCoin).transform.position = new Vector3(pos.x, pos.y, pos.z + 0.1f);
            }
            else if (other.tag == Constants.tagCarrot)
            {
                // A carrot updates this shot's flag, the game-wide counters and the saved carrot
                // total.
                other.gameObject.SetActive(false);
                auPlayer.PlayOneShot(ball.AuSource, settings.CarrotSound);
                gameInfo.carrotsInOneGame++;
                gameInfo.isGotCarrot = true;
                DataPrefsSaver.instance.CarrotsCount++;
                isGotCarrot = true;
                Vector3 pos = other.transform.position;
                particlesManager.PlayParticleSys(settings.ParticleCarrotsEarn).transform.position = new Vector3(pos.x, pos.y, pos.z + 0.1f);
            }
            else if (other.tag == Constants._flagBottom)
            {
                // Exactly one of three signals fires: a caught carrot comes first, otherwise a
                // perfect shot without a ground touch, otherwise a successful shot; the flag-touch
                // signal then fires in every case.
                if (isGotCarrot)
                {
                    signalCatchCarr.Fire();
                }
                else if (!isGotCarrot && !isGroundTouch)
                {
                    signalPerfectShot.Fire();
                }
                else if (!isGotCarrot && isGroundTouch)
                {
                    signalSuccesShot.Fire();
                }

                signalFlagTouch.Fire(isGotCarrot);
            }
        }        

        public override void OnCollisionEnter2D(Collision2D other)
        {            
            // Freezes lastVelocity at its pre-impact value until OnCollisionExit2D.
            canMeasure = false;            

            if (other.collider.name.Contains("Flag"))
            {
                auPlayer.PlayOneShot(ball.AuSource, settings.FlagSound);
                // Hitting the flag nearly stops the ball, ends trail emission and disables the
                // current level's flag.
                ball.RigidBall.velocity = new Vector2(-0.1f, -0.1f);
                ball.Trails.emit = false;

                levelManager.CurrentLevel.Flag.enabled = false;
            }
            else if (other.collider.name.Contains("Up") || (other.collider.name.Contains("Ground")) || other.collider.tag.Contains(Constants.tagField))
            {
                // Throttles ground sounds; e.g. with a frequency of 0.3 s a second hit 0.1 s later
                // is silent, and every ground hit, silent or not, zeroes the timer.
                if (timeNoFallSound >= settings.BallSoundFrequency)
                {
                    // A sound needs a y velocity below LessYVel or an x speed above BiggerXVel,
                    // and the ball must be more than 0.5 units to the right of the level's start
                    // x.
                    if (lastVelocity.y < settings.LessYVel || Mathf.Abs(lastVelocity.x) > settings.BiggerXVel)
                    {
                        if (ball.TransBall.position.x > levelManager.CurrentLevel.BallPos.x + 0.5f)
                        {
                            auPlayer.PlayOneShot(ball.AuSource, settings.HitGroundClips[Tools.RandomInt(0, settings.HitGroundClips.Length)]);
                        }
                    }
                }
                // A contact while still at the start position, by Unity's approximate Vector3
                // equality, doesn't count as a ground touch.
                if(ball.Position != levelManager.CurrentLevel.BallPos)
                {
                    isGroundTouch = true;
                }
                
                timeNoFallSound = 0;
            }            
        }
        public override void Stop()
        {
            isGroundTouch = false;
            // Leaving this state always restarts the current level through LevelsManager.
            levelManager.RestartLevel(levelManager.CurrentLevel, false);
        }

        public override void OnCollisionExit2D(Collision2D coll)
        {
            // Velocity sampling resumes once the ball leaves the contact.
            canMeasure = true;
        }

        /// <summary>
        /// A second audio source, used for the in-hole clips.
        /// </summary>
        [System.Serializable]
        public class SceneObjSettings
        {
            [SerializeField]
            AudioSource auSource2;

            public AudioSource AuSource2 => auSource2;
        }

        [System.Serializable]
        public class Settings
        {
            [SerializeField]
            float punchForce;
            [Header("Sounds & Volumes")]
            [SerializeField]
            AudioClipHolder[] jumpsClips;
            [SerializeField]
            [Space(5)]
            AudioClipHolder[] hitGroundClips;
            [SerializeField]
            [Space(5)]
            AudioClipHolder carrotSound;
            [SerializeField]
            AudioClipHolder flagSound;
            [SerializeField]
            AudioClipHolder coinSound;
            [SerializeField]
            AudioClipHolder[] inHoleClips;
            [SerializeField]
            [Space(5)]
            float lessYVel;
            [SerializeField]
            float biggerXVel;
            /// <summary>
            /// Minimum seconds between ground-hit sounds, exposed as BallSoundFrequency.
            /// </summary>
            [SerializeField]
            float soundFrequency;
            [SerializeField]
            [Space(5)]
            Material matCoinsExtra;
            [SerializeField]
            PhysicsMaterial2D ballMatInHole;            
            [SerializeField]
            [Space(5)]
            ParticlesManager.ParticleType particleCarrotsEarn;
            [SerializeField]
            ParticlesManager.ParticleType particlePickCoin;

            public float PunchForce => punchForce;
            public AudioClipHolder[] JumpsClips => jumpsClips;
            public AudioClipHolder CarrotSound => carrotSound;
            public AudioClipHolder[] HitGroundClips => hitGroundClips;
            public AudioClipHolder[] InHoleClips => inHoleClips;
            public AudioClipHolder FlagSound => flagSound;
            public AudioClipHolder CoinSound => coinSound;
            public Material MatCoinsExtra => matCoinsExtra;
            public float BiggerXVel => biggerXVel;
            public float BallSoundFrequency => soundFrequency;
            public float LessYVel => lessYVel;
            public PhysicsMaterial2D BallMatInHole => ballMatInHole;
            public ParticlesManager.ParticleType ParticleCarrotsEarn => particleCarrotsEarn;
            public ParticlesManager.ParticleType ParticlePickCoin => particlePickCoin;
        }
    }
}
