/*
 * Drives a rabbit sprite's Animator from a single state value. Each state except None maps to one
 * Animator bool, and ChangeState turns that bool on and the rest off, while a state with no
 * mapping clears the sprite instead. Update re-applies the state whenever currState no longer
 * matches its shadow copy currStateCheck, so inspector edits made at runtime take effect. Every
 * method that changes the state also updates the copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
    public class RabbitBehaviour : MonoBehaviour
    {
        public RabbitState currState;
        RabbitState currStateCheck;
        [SerializeField]
        SpriteRenderer spriteRen;
        [SerializeField]
        Animator animator;
        /// <summary>
        /// World-space height of the sprite, measured once in Awake from spriteRen via
        /// Tools.GetWorldSize.
        /// </summary>
        float height;

        Dictionary<RabbitState, string> animParameters = new Dictionary<RabbitState, string>();  //animatorの各変数の名前リスト

        public float Height
        {
            get { return height; }
        }

        public SpriteRenderer SpriteRen
        {
            get { return spriteRen; }
        }

        public Animator AnimatorComp
        {
            get { return animator; }
        }

        public Vector3 Pos
        {
            get { return transform.position; }
        }

        private void Awake()
        {
            height = Tools.GetWorldSize(spriteRen).y;
        }

        void Start()
        {

            // The map is filled in Start, so a ChangeState call made earlier finds no entry, sets
            // no bool and clears the sprite.
            animParameters.Add(RabbitState.IdleA, "Idle_A");
            animParameters.Add(RabbitState.IdleB, "Idle_B");
            animParameters.Add(RabbitState.InTheHole, "inTheHole");
            animParameters.Add(RabbitState.InTheHoleCarrot, "InTheHole_Carrot");
            animParameters.Add(RabbitState.InTheHoleIdle, "InTheHole_Idle");
            animParameters.Add(RabbitState.JumpIn, "Jump_In");
            animParameters.Add(RabbitState.JumpOut, "Jump_out");

            //ウサギの初期状態はEdit Modeから受け継ぐ
            currStateCheck = currState;
            ChangeState(currState);
        }

        void Update()
        {
            //inspectorからステートを変更したとき
            if (currState != currStateCheck)
            {
                ChangeState(currState);
            }
        }


        public void ChangeState(RabbitState newState)
        {
            bool isFound = false;      //trueになった変数の有無

            foreach (var e in animParameters)
            {
                if (e.Key != newState)
                {
                    animator.SetBool(e.Value, false);
                }
                else
                {
                    isFound = true;
                    animator.SetBool(e.Value, true);
                }
            }

            //trueになる変数なし) spriteを空にする
            if (!isFound)
            {
                // With newState None nothing matches, so every bool ends up false and the sprite
                // is removed.
                spriteRen.sprite = null;

            }

            currState = newState;
            currStateCheck = currState;
        }

        //アニメーションから呼び出してidle状態にする
        public void Idle()
        {
            //変数リセットしてidle状態にする
            foreach (var ap in animParameters)
            {
                animator.SetBool(ap.Value, false);
            }

            // The state is set directly without calling ChangeState, so no bool is turned on; the
            // copy is updated too, so Update does not re-apply IdleA.
            currState = RabbitState.IdleA;
            currStateCheck = currState;
        }

        public void SetAlpha(float alpha)
        {
            spriteRen.ColorSetAlpha(alpha);
        }

        public void SetPos2D(Vector3 pos)
        {
            transform.SetPos2D(pos);
        }

        public void SetPos2D(float posX, float posY)
        {
            transform.SetPos2D(posX, posY);
        }

        public enum RabbitState
        {
            IdleA,
            IdleB,
            InTheHole,
            InTheHoleCarrot,
            InTheHoleIdle,
            JumpIn,
            JumpOut,
            None
        }

    }
}
