using UnityEngine;
using Zenject;
using System.Collections;
using System;
using UnityEngine.UI;

namespace SolraVio
{ 	
	public class NewRecordChecker : IInitializable, IDisposable, ITickable
	{
		[Serializable]
		public class SceneSettings
		{
			[SerializeField] private Animator rabbitNewRecord;
			public Animator RabbitNewRecord{get{return rabbitNewRecord;}}

			[SerializeField] private Image spriteRen;
			public Image SpriteRen{get{return spriteRen;}}

			[SerializeField] private RectTransform rectTransform;
			public RectTransform RectTransform{get{return rectTransform;}}
		}

		[Serializable]
		public class Settings
		{
			[SerializeField] private string parameterName;
			public string ParameterName{get{return parameterName;}}

			// Time of new record animation.
			[Tooltip("Time of new record animation.")]
			[SerializeField] private float timeOfAppear;
			public float TimeOfAppear{ get { return timeOfAppear; } }

			[SerializeField] private float timeAfterAnim;
			public float TimeAfterAnim{get{return timeAfterAnim;}}

			[Space(5)][SerializeField] private float posXHide;
			public float PosXHide{get{return posXHide;}}

			[SerializeField] private Sprite firstFrame;
			public Sprite FirstFrame{get{return firstFrame;}}
		}

		private readonly SceneSettings scSettings;
		private readonly Settings settings;
		private SignalLvlComplete signalLvlComplete;

		private readonly Animator aRabbitNewRecord;
		private readonly RectTransform rectRabbit;
		private readonly GameInfo gameInfo; 
		private readonly AsyncProcessor asyncProc; 

		private Vector2 posInit;
		/// <summary>
		/// posEnd keeps the starting Y and only replaces X with PosXHide, so the hide slide is
		/// purely horizontal.
		/// </summary>
		private Vector2 posEnd;
		private bool isNewRecord;
		public bool IsNewRecord{get{return isNewRecord;}}

		public NewRecordChecker(SceneSettings scSettings, Settings settings, 
			SignalLvlComplete signalLvlComplete, GameInfo gameInfo, AsyncProcessor asyncProc)
		{
			this.scSettings = scSettings;
			this.settings = settings;
			this.signalLvlComplete = signalLvlComplete;
			this.gameInfo = gameInfo;
			this.asyncProc = asyncProc;
			
			aRabbitNewRecord = scSettings.RabbitNewRecord;
			rectRabbit = scSettings.RectTransform;
		}

		public float TimeAfterAnim{get{return settings.TimeAfterAnim;}}

		public void Initialize()
		{
			aRabbitNewRecord.gameObject.SetActive (false);
			posInit = rectRabbit.anchoredPosition;
			posEnd = new Vector2(settings.PosXHide, posInit.y);

			signalLvlComplete += CheckLvlComplete;
		}

		public void Tick()
		{
			if(Input.GetKeyDown(KeyCode.I))
			{
				asyncProc.StartCoroutine(IEShowRabbit());
			}
			if(Input.GetKeyDown(KeyCode.O))
			{
				asyncProc.StartCoroutine(IEHideRabbit());
			}
		}

		public void Dispose()
		{
			signalLvlComplete -= CheckLvlComplete;
		}

		private void CheckLvlComplete()
		{
            // The score plus one is compared with the saved best. Example: a best of 4 and a
            // levelScore of 4 give 5, a new record; a levelScore of 3 gives 4, which is not. The
            // else branch resets the flag so a previous true does not carry over.
            if(DataPrefsSaver.instance.LvlBestScore < gameInfo.levelScore + 1)
            {
				isNewRecord = true;
				asyncProc.StartCoroutine(IEShowRabbit());
            }
			else{
				isNewRecord = false;
			}
		}

		private IEnumerator IEShowRabbit()
		{
			// Deactivating and resetting the sprite and position restarts the rabbit from its
			// first frame and starting position, even if it is already showing.
			aRabbitNewRecord.gameObject.SetActive (false);
			scSettings.SpriteRen.sprite = settings.FirstFrame;
			rectRabbit.anchoredPosition = posInit;
			aRabbitNewRecord.gameObject.SetActive (true);

			// The bool is written a frame after activation, and false then true in the same frame,
			// so the animator sees it switch on.
			yield return new WaitForEndOfFrame();
			aRabbitNewRecord.SetBool (settings.ParameterName, false);
			aRabbitNewRecord.SetBool (settings.ParameterName, true);
		}

		public void HideRabbit()
		{
			// Does nothing when the rabbit is not shown, so no slide starts for an inactive
			// object.
			if (!aRabbitNewRecord.gameObject.activeInHierarchy) {
				return;
			}
			asyncProc.StartCoroutine(IEHideRabbit());
		}

		private IEnumerator IEHideRabbit()
		{
			aRabbitNewRecord.gameObject.SetActive(true);
			// The slide runs in parallel with this coroutine for the same TimeOfAppear. After that
			// time, the bool is cleared and the object deactivated; its position is left at posEnd
			// until the next show resets it.
			asyncProc.StartCoroutine(
				Tools.IEChangeAnchorPos(rectRabbit, posEnd, settings.TimeOfAppear)
			);
			yield return new WaitForSeconds(settings.TimeOfAppear);
			aRabbitNewRecord.SetBool (settings.ParameterName, false);
			aRabbitNewRecord.gameObject.SetActive(false);
		}
	}
}
