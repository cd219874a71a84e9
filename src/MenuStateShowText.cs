/*
 * Shows one message on the in-game state text and hides the faded and violet backgrounds while the
 * message is visible. Start records the text's scale and color, and Stop puts them back, so
 * changes made to them while the message is shown do not carry into the next use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SolraVio
{
	public class MenuStateShowText : MenuState
	{
		private Vector3 initScale;
		private Color initColor;
		private Sequence mySequence;

		private string message;

		public MenuStateShowText(MenuHandler menuHandler, string message = null) : base(menuHandler)
		{
			this.message = message;
		}

		private Transform TransTxtState { get { return menuHandler.TxtGameState.transform; } }
		private Text TxtState { get { return menuHandler.TxtGameState; } }

		public override void Start()
		{
			menuHandler.PanelInGame.SetActive(true);

			menuHandler.BackGroundFaded.SetActive(false);

			menuHandler.BackVioletCarr.SetActive(false);

			TxtState.text = message;
			TxtState.gameObject.SetActive(true);

			initScale = TransTxtState.localScale;
			initColor = TxtState.color;
		}

		public override void Stop()
		{
			menuHandler.PanelInGame.SetActive(false);

			TxtState.gameObject.SetActive(false);
			TransTxtState.localScale = initScale;
			TxtState.color = initColor;
		}

		private Vector3 VecScale(Vector3 inputVector, float scale)
		{
			return new Vector3(inputVector.x * scale, inputVector.y * scale, inputVector.z);
		}
	}

}
