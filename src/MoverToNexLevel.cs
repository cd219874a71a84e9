/*
 * Responds to the next-level game event and to the tutorial skip signal by running a coroutine on
 * the AsyncProcessor. The coroutine waits out the new-record rabbit, switches the menu to in-game,
 * and enables parallax on the current and neighbouring levels while the camera moves. It then
 * disables parallax, brings in the main rabbit at the current checkpoint and resets the previous
 * level. Subscriptions are added in Initialize and removed in Dispose.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using System;
using System.Collections.Generic;

namespace SolraVio
{ 
	public class MoverToNexLevel : IInitializable, IDisposable
	{
		[Serializable]
		public class Settings
		{
			[SerializeField] private float camSkipDuration;
			public float CamSkipDuration{get{return camSkipDuration;}}

			[SerializeField] private float waitTimeBeforNewLvl;
			public float WaitTimeBeforNewLvl{get{return waitTimeBeforNewLvl;}}
		}

		private readonly AsyncProcessor asyncProc;
		private readonly NewRecordChecker newRecorder;
		private readonly LevelsManager lvlManager;
		private readonly CameraCtrl cameraCtrl;
		private readonly GameInfo gameInfo;
		private readonly RabbitsManager rabbitManager;
		private readonly MenuHandler menuHandler;
		private readonly Settings settings;
		private readonly GameController.Settings gameCtrlSett;
		/// <summary>
		/// Not readonly, because the += and -= in Initialize and Dispose assign back to this field.
		/// </summary>
		private SignalSkipTutorial signalSkipTutorial; 

		public MoverToNexLevel(AsyncProcessor asyncProc,  NewRecordChecker newRecorder, LevelsManager lvlManager,
            CameraCtrl cameraCtrl, GameInfo gameInfo,  RabbitsManager rabbitManager, MenuHandler menuHandler, 
		    MoverToNexLevel.Settings settings, SignalSkipTutorial signalSkipTutorial, GameController.Settings gameCtrlSett)
		{
			this.asyncProc = asyncProc;
			this.newRecorder = newRecorder;
			this.lvlManager = lvlManager;
			this.cameraCtrl = cameraCtrl;
			this.gameInfo = gameInfo;
			this.rabbitManager = rabbitManager;
			this.menuHandler = menuHandler;
			this.settings = settings;
			this.signalSkipTutorial = signalSkipTutorial;
			this.gameCtrlSett = gameCtrlSett;
		}

		public void Initialize()
		{			
			GameEvent.OnMoveToNextLevel += Move;
			signalSkipTutorial += MoveInTutorial;
		}

		public void Dispose()
		{
			GameEvent.OnMoveToNextLevel -= Move;
			signalSkipTutorial -= MoveInTutorial;
		}

		/// <summary>
		/// Move
		/// </summary>
		private void Move()
		{
			// After the last tutorial level, the game's carrot cost is deducted once if the player
			// can afford it, and the flag is cleared so later moves skip this check. Example: 10
			// carrots and a cost of 8 leave 2 and set isGotEnoughCarrots; 5 carrots stay 5 and set
			// it false.
			if (gameInfo.isLastLvlTut)
			{
				if (DataPrefsSaver.instance.CarrotsCount >= gameCtrlSett.GameCarrotCost)
				{
					DataPrefsSaver.instance.CarrotsCount -= gameCtrlSett.GameCarrotCost;
					gameInfo.isGotEnoughCarrots = true;
				}
				else
				{
					gameInfo.isGotEnoughCarrots = false;
				}
				gameInfo.isLastLvlTut = false;
			}
			asyncProc.StartCoroutine (IEMove ());
		}

		/// <summary>
		/// Move in Tutorial
		/// </summary>
		private void MoveInTutorial()
		{
			// A tutorial skip counts as a completed level: the score is incremented and the level
			// advanced before the shared move path runs.
			gameInfo.levelScore++;
			lvlManager.LevelNext();
			Move();
		}

		/// <summary>
		/// Move to next level
		/// </summary>
		private IEnumerator IEMove()
		{
			// The extra wait happens only when the level set a new record, giving the rabbit
			// animation time before it is slid away.
			if (newRecorder.IsNewRecord)
			{
				yield return new WaitForSeconds (newRecorder.TimeAfterAnim);
				newRecorder.HideRabbit ();
			}
			yield return new WaitForSeconds (settings.WaitTimeBeforNewLvl);
			// Before level skip Transition to in-game mode
			menuHandler.ChangeState (MenuStates.InGameStart);
			// Change value of new carrot
			gameInfo.isGotCarrot = false;
			// hidden objects assign to parallax 
			List<Level> parallaxLvls = lvlManager.LevelsForParallax(lvlManager.CurrentLevel);
			// Current level
			lvlManager.CurrentLevel.MakeParallax(true);
			foreach (Level item in parallaxLvls) 
			{
				// "if" for future. if one of levels is null
				if (item != null) 
				{
					item.MakeParallax (true);
				}
			}
			// Camera to new level
			cameraCtrl.MoveToCurrentLevel (settings.CamSkipDuration);
			// Runs as a separate coroutine so the rabbits stop halfway through the camera move
			// while this one keeps waiting. Example: a duration of 1.5 stops them at 0.75 s and
			// turns parallax off at 1.3 s.
			asyncProc.StartCoroutine (IEStopAnim (settings.CamSkipDuration / 2f));

			// Tuning parallax objects
			yield return new WaitForSeconds (settings.CamSkipDuration -0.2f);
			foreach (var item in parallaxLvls)
			{
				if (item != null) {
					item.MakeParallax (false);
				}
			}
			lvlManager.CurrentLevel.MakeParallax (false);
			// Main rabbit appear
			rabbitManager.MainRabbitAppear(lvlManager.CurrentCheckPoint, false);
			// Reset only after the camera has reached the new level and the main rabbit has been
			// placed.
			lvlManager.ResetPreviousLevel();
		}

		/// <summary>
		/// Stop rabbits animation
		/// </summary>
		private IEnumerator IEStopAnim(float waitTime)
		{
			yield return new WaitForSeconds (waitTime);
			rabbitManager.StopAnim ();
		}
	}
}
