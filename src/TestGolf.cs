/*
 * Makes the ad button pulse by scaling it up by the scaler factors and back to its starting scale,
 * repeating forever from Start.
 */
using UnityEngine;
using DG.Tweening;

public class TestGolf : MonoBehaviour
{
	[SerializeField]
	private Transform btnWatchAd;

	[SerializeField]
	private Vector2 scaler;
	[SerializeField]
	private float durat;

	private Vector3 initBtnAdtScale;
	Sequence seqScale;

	private void Start()
	{
		initBtnAdtScale = btnWatchAd.localScale;

		BtnsAnimation(btnWatchAd, initBtnAdtScale, scaler, seqScale);
	}

	private void BtnsAnimation(Transform trans, Vector3 initScale, Vector2 scaler, Sequence seqScale)
	{
		Vector3 bigScale = new Vector3( initScale.x * scaler.x, initScale.y * scaler.y, initScale.z);
		Vector3 smallScale = new Vector3(initScale.x, initScale.y, initScale.z);

		seqScale = DOTween.Sequence();
		seqScale.Append(trans.DOScale(bigScale, durat));
		seqScale.Append(trans.DOScale(smallScale, durat));
		// A loop count of -1 repeats without end. With scaler (1.2, 1.2) and a scale of (1,1,1),
		// the button moves between (1.2,1.2,1) and (1,1,1), and one full cycle takes 2×durat
		// seconds.
		seqScale.SetLoops(-1);
	}
}
