using UnityEngine;

namespace SolraVio
{
	public class SmoothMover : MonoBehaviour
	{

		[SerializeField]
		private float amplitude = 10f;

		[SerializeField]
		private float period = 5f;

		public enum Axis
		{
			Horizontal,
			Vertical
		}

		public Axis currAxis;

		private Vector3 startPos;
		private Vector3 side;

		private void Start()
		{
			this.startPos = transform.localPosition;
			this.side = (currAxis == Axis.Horizontal) ? Vector3.left : Vector3.up;
		}

		private void Update()
		{
			// Sin takes radians, so one full sway lasts 2π·period seconds. Period 5 gives about
			// 31.4 s. The offset stays within ±amplitude of the start position.
			float cycles = Time.timeSinceLevelLoad / period;

			float sinM	 = amplitude * Mathf.Sin(cycles);

			transform.localPosition = startPos + side * sinM;
		}
	}
}
