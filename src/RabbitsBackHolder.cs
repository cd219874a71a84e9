/*
 * Slides three animated rabbit sprites up into view and back down below it using DOTween. Awake
 * records each rabbit's starting local Y as its shown height and computes a hidden height one
 * sprite-height lower, then snaps all three down. Callers then show or hide each rabbit on its
 * own, or all three together; enabling or disabling the object always hides them.
 */
using DG.Tweening;
using UnityEngine;

namespace SolraVio
{
	public class RabbitsBackHolder : MonoBehaviour
	{
		#region VARIABLES & PROPERTIES

		[SerializeField]
		private float timeRabbitAppear = 0.2f;

		[SerializeField]
		private Animator rabbitCard;

		[SerializeField]
		private Animator rabbitClap;

		[SerializeField]
		private Animator rabbitClapJump;

		public Animator AnimRabbitCard { get { return rabbitCard; } }
		public Animator AnimRabbitClap { get { return rabbitClap; } }
		public Animator AnimRabbitClapJump { get { return rabbitClapJump; } }

		private Transform transRabbCard, transRabbClap, transRabbClapJump;
		private float posYRabbCardShown, posYRabbitClapShown, posYRabbClapJumpShown, posYRabbitCardHide, posYRabbClapHide, posYRabbitClapJumpHide;


		#endregion VARIABLES & PROPERTIES



		#region MONOBEHAVIOUR

		#region AWAKE

		/// <summary>
		/// Awake has to run before any Show call, because the cached transforms and the shown and
		/// hidden heights are only set here.
		/// </summary>
		private void Awake()
		{
			transRabbCard = rabbitCard.transform;
			transRabbClap = rabbitClap.transform; 
			transRabbClapJump = rabbitClapJump.transform;

			float sprHeightRabbCard = Tools.GetWorldSize(transRabbCard.GetComponent<SpriteRenderer>()).y;
			float sprHeightRabbClap = Tools.GetWorldSize(transRabbClap.GetComponent<SpriteRenderer>()).y;
			float sprHeightRabbClapJump = Tools.GetWorldSize(transRabbClapJump.GetComponent<SpriteRenderer>()).y;

			posYRabbCardShown = transRabbCard.localPosition.y;
			posYRabbitClapShown = transRabbClap.localPosition.y;
			posYRabbClapJumpShown = transRabbClapJump.localPosition.y;

			// The hidden Y is the shown Y minus the sprite's height from Tools.GetWorldSize. For
			// example, a rabbit placed at local Y 1.5 with a height of 2 hides at -0.5.
			posYRabbitCardHide = transRabbCard.localPosition.y - sprHeightRabbCard;
			posYRabbClapHide = transRabbClap.localPosition.y - sprHeightRabbClap;
			posYRabbitClapJumpHide = transRabbClapJump.localPosition.y - sprHeightRabbClapJump;

			transRabbCard.SetLocalPosY(posYRabbitCardHide);
			transRabbClap.SetLocalPosY(posYRabbClapHide);
			transRabbClapJump.SetLocalPosY(posYRabbitClapJumpHide);
		}

		#endregion AWAKE


		#region ENABLE & DISABLE

		/// <summary>
		/// Hiding on enable and on disable means the object always comes back with every rabbit out
		/// of view. Any Show calls have to be made after it is enabled.
		/// </summary>
		private void OnEnable()
		{
			SetActiveAllRabbits(false);
		}

		private void OnDisable()
		{
			SetActiveAllRabbits(false);
		}

		#endregion ENABLE & DISABLE


		#endregion MONOBEHABIOUR

		///Show/hide all rabbits 
		public void SetActiveAllRabbits(bool isActive)
		{
			ShowRabbitCard(isActive);
			ShowRabbitClap(isActive);
			ShowRabbitClapJump(isActive);
		}

		///Animation appearing/disappearing Rabbit Card
		public void ShowRabbitCard(bool isShow)
		{
			// Starts a tween that moves to the chosen height over timeRabbitAppear seconds (0.2 by
			// default); the X and Z positions are left as they are.
			transRabbCard.DOLocalMoveY(isShow ? posYRabbCardShown : posYRabbitCardHide, timeRabbitAppear);
		}

		///Animation appearing/disappearing Rabbit Clap
		public void ShowRabbitClap(bool isShow)
		{
			transRabbClap.DOLocalMoveY(isShow ? posYRabbitClapShown : posYRabbClapHide, timeRabbitAppear);
		}

		///Animation appearing/disappearing Rabbit Clap Jump
		public void ShowRabbitClapJump(bool isShow)
		{
			transRabbClapJump.DOLocalMoveY(isShow ? posYRabbClapJumpShown : posYRabbitClapJumpHide, timeRabbitAppear);
		}
	}
}
