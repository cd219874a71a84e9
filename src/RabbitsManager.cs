/*
 * Drives a single main rabbit sprite. It is spawned hidden in Initialize, then appears at a
 * checkpoint, punches the ball, and jumps in at the hole or at the ball's position. The timed
 * steps run as coroutines on AsyncProcessor, waiting out animation clip lengths cached in the
 * constructor. They end by raising GameEvent.OnStartPlay or OnMoveToNextLevel, or by switching the
 * ball to Punched. Initialize must run before the other methods, because they all use mainRabbit.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using DG.Tweening;

namespace SolraVio
{
    public class RabbitsManager : IInitializable, ITickable
    {
        private RabbitBehaviour mainRabbit;
        private readonly Settings settings;
        private readonly LevelsManager levelManager;
        private readonly AsyncProcessor asyncPro;
        private readonly Ball ball;
        private readonly AudioWarehouse auWarehouse;
        private readonly AudioPlayer auPlayer;
        /// <summary>
        /// The clip lengths are read once here, so later changes to the clips in Settings have no
        /// effect on the waits.
        /// </summary>
        private readonly float jumpOutAnimLen;
        private readonly float jumpInHoleAnimLen;
        private readonly float jumpInAnimLen;
        private readonly GameInfo gameInfo;

        public RabbitsManager(Settings settings, LevelsManager levelManager, AsyncProcessor asyncPro,
            Ball ball, GameInfo gameInfo, AudioWarehouse auWarehouse, AudioPlayer auPlayer)
        {
            this.settings = settings;
            this.levelManager = levelManager;
            this.asyncPro = asyncPro;
            this.ball = ball;
            this.gameInfo = gameInfo;
            this.auWarehouse = auWarehouse;
            this.auPlayer = auPlayer;

            jumpOutAnimLen = settings.JumpOutAnim.length;
            jumpInHoleAnimLen = settings.JumpInHoleCarrot.length;
            jumpInAnimLen = settings.JumpIn.length;
        }

        /// <summary>
        /// Puts the rabbit's center above a point: with Height 2 and OffSetY 0.3 the rabbit sits
        /// 1.3 units above it.
        /// </summary>
        private float CustomHeight => mainRabbit.Height / 2 + settings.OffSetY;

        public void Initialize()
        {
            // A new parent object is created on every call to Initialize.
            var rabbitParent = new GameObject("RabbitsParent").transform;
            mainRabbit = Spawn(settings.RabbitPrefab.transform, rabbitParent, "MainRabbit");
            // The rabbit starts invisible and only shows once an appear or jump sequence sets its
            // alpha.
            mainRabbit.SetAlpha(0);
        }

        public void Tick()
        {
            // The K and Space keys force the JumpIn and None states in every frame they are
            // pressed.
            if (Input.GetKeyDown(KeyCode.K))
            {
                mainRabbit.ChangeState(RabbitBehaviour.RabbitState.JumpIn);
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                mainRabbit.ChangeState(RabbitBehaviour.RabbitState.None);
            }
        }

        public void MainRabbitAppear(Vector3 checkPoint, bool isTutorial = false)
        {
            // Hiding and resetting first keeps the rabbit invisible during the TimeWaitAppear
            // delay.
            StopAnim();
            asyncPro.StartCoroutine(IEInRabbitAppear(checkPoint, settings.TimeWaitAppear, isTutorial));
        }

        private IEnumerator IEInRabbitAppear(Vector3 checkPoint, float waitTime, bool isTutorial)
        {
            yield return new WaitForSeconds(waitTime);

            var desirePos = new Vector3(checkPoint.x - 1f, checkPoint.y + CustomHeight, mainRabbit.Pos.z);
            // endPos keeps checkPoint.x and takes y and z from desirePos: checkPoint (5, 2) with
            // CustomHeight 1.3 gives (5, 3.3, the rabbit's own z).
            var endPos = new Vector3(checkPoint.x, desirePos.y, desirePos.z);
            mainRabbit.transform.SetPos2D(endPos);
            mainRabbit.ChangeState(RabbitBehaviour.RabbitState.JumpIn);
            mainRabbit.SetAlpha(1);

            // Play starts only after the whole JumpIn clip length has passed.
            yield return new WaitForSeconds(jumpInAnimLen);

            GameEvent.OnStartPlay.Invoke();
            yield return null;
        }

        public void MainRabbitPunch()
        {
            mainRabbit.ChangeState(RabbitBehaviour.RabbitState.JumpOut);
            // The ball is switched to Punched only after the jump-out clip length, inside the
            // coroutine.
            asyncPro.StartCoroutine(IEFadeRabbit(mainRabbit, jumpOutAnimLen));
        }

        public void InHoleJump(Level level, bool isCarrotGot)
        {
            asyncPro.StartCoroutine(IEInHoleJump(level, isCarrotGot));
        }

        public void StopAnim()
        {
            mainRabbit.SetAlpha(0);
            mainRabbit.ChangeState(RabbitBehaviour.RabbitState.None);
        }

        public bool AppearOnBallPos()
        {
            // Starts nothing and returns false while the ball is off the ground, so callers can
            // tell whether the jump began.
            if (!ball.IsOnGround) return false;
            
            asyncPro.StartCoroutine(IEInBallPosJump(gameInfo.isGotCarrot));
            return true;
        }

        private IEnumerator IEInHoleJump(Level level, bool isCarrotGot)
        {
            mainRabbit.SetPos2D(level.FlagButtomRabbitPos.x, level.FlagButtomRabbitPos.y + CustomHeight);
            // A caught carrot picks the carrot-in-hole state; otherwise the plain JumpIn state is
            // used.
            mainRabbit.ChangeState(isCarrotGot ? RabbitBehaviour.RabbitState.InTheHoleCarrot : RabbitBehaviour.RabbitState.JumpIn);

            // After 0.2 s the sprite fades to full alpha over 0.05 s.
            yield return new WaitForSeconds(0.2f);
            asyncPro.StartCoroutine(Tools.ChangeColor(mainRabbit.SpriteRen,
                mainRabbit.SpriteRen.ReturnColorWithAlpha(1), 0.05f));

            // Waits the carrot clip's length in both branches, then moves on to the next level.
            yield return new WaitForSeconds(jumpInHoleAnimLen);
            GameEvent.OnMoveToNextLevel.Invoke();
            yield return null;
        }

        private IEnumerator IEInBallPosJump(bool isCarrotGot)
        {
            mainRabbit.SetPos2D(ball.Position.x, ball.Position.y + CustomHeight);
            mainRabbit.ChangeState(isCarrotGot ? RabbitBehaviour.RabbitState.InTheHoleCarrot : RabbitBehaviour.RabbitState.JumpIn);
            
            yield return new WaitForSeconds(0.2f);
            asyncPro.StartCoroutine(Tools.ChangeColor(mainRabbit.SpriteRen,
                mainRabbit.SpriteRen.ReturnColorWithAlpha(1), 0.05f));

            // Same sequence as the hole jump but at the ball's position, and no event is raised at
            // the end.
            yield return new WaitForSeconds(jumpInHoleAnimLen);
        }

        private IEnumerator IEFadeRabbit(RabbitBehaviour rabbitBehav, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // The fade runs as its own coroutine, so the ball changes state below without waiting
            // for the fade to finish.
            asyncPro.StartCoroutine(Tools.ChangeColor(rabbitBehav.SpriteRen,
                rabbitBehav.SpriteRen.ReturnColorWithAlpha(0), 0.1f));
            ball.ChangeState(BallStates.Punched);
            ball.SetAlpha(1);
            yield return null;
        }

        private RabbitBehaviour Spawn(Transform spawnObj, Transform parent, string name)
        {
            // The copy takes the prefab's position and rotation before it is moved under the
            // parent.
            var spawn = Object.Instantiate(spawnObj, spawnObj.position, spawnObj.rotation);
            spawn.SetParent(parent);
            spawn.name = name;
            
            var rabbitBehav = spawn.GetComponent<RabbitBehaviour>();
            // A missing component is only logged; null is still returned and is used later.
            if (rabbitBehav == null)
            {
                Debug.LogError("rabbitBehav == null");
            }
            
            return rabbitBehav;
        }

        [System.Serializable]
        public class Settings
        {
            [SerializeField] private RabbitBehaviour rabbitPrefab;
            [SerializeField] private int rabbitQTY;
            [SerializeField] private float offSetY;
            [SerializeField] private float timeWaitAppear;
            [SerializeField] private AnimationClip jumpOutAnim;
            [SerializeField] private AnimationClip jumpInHoleCarrot;
            [SerializeField] private AnimationClip jumpIn;
            

            public RabbitBehaviour RabbitPrefab => rabbitPrefab;
            public int RabbitQTY => rabbitQTY;
            public float OffSetY => offSetY;
            public float TimeWaitAppear => timeWaitAppear;
            public AnimationClip JumpOutAnim => jumpOutAnim;
            public AnimationClip JumpInHoleCarrot => jumpInHoleCarrot;
            public AnimationClip JumpIn => jumpIn;
        }
    }
}
