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
			// One full sway lasts period seconds. The offset stays within ±amplitude of the start
			// position.
			float cycles = Time.timeSinceLevelLoad / period;

			float sinM	 = amplitude * Mathf.Sin(cycles * 2 * Mathf.PI);

			transform.localPosition = startPos + side * sinM;
		}
	}
}
