/*
 * Decides whether a mouse click counts as a tap on the play area and raises the static OnTap event
 * when it does. Initialize moves the non-tap collider so it is centred on Tools.RTCamPos. Each
 * click is then checked with a point raycast at the mouse's world position.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace SolraVio
{
	public class TapAreaClicker : IInitializable
	{
		private readonly SceneSettings scSettings;

		[Serializable]
		public class SceneSettings
		{
			[SerializeField]
			private BoxCollider2D colliderNonTapArea;


			public BoxCollider2D ColliderNonTapArea { get { return colliderNonTapArea; } }
		}

		public static Action OnTap = delegate {};

		private readonly string nonTapAreName;

		public TapAreaClicker(SceneSettings scSettings)
		{
			this.scSettings = scSettings;

			if (this.scSettings.ColliderNonTapArea != null)
				nonTapAreName = this.scSettings.ColliderNonTapArea.name;
		}

		public void Initialize()
		{
			Vector2 colSz = scSettings.ColliderNonTapArea.bounds.size;
			// SetPos2D is given the camera position minus half the collider's size on each axis,
			// so with a 4×2 collider and the camera at (0,0) the transform is placed at (-2,-1).
			scSettings.ColliderNonTapArea.transform.SetPos2D(Tools.RTCamPos.x - colSz.x / 2.0f, Tools.RTCamPos.y - colSz.y / 2.0f);
		}

		public bool ClickOnTapArea()
		{
			if (!Input.GetMouseButtonDown(0)) return false;
			if (Time.timeScale == 0) return false;

			RaycastHit2D hit = GetRaycastHit();
			string hitTag = string.Empty;

			if (hit)
				hitTag = hit.collider.gameObject.name;

			// Any click that hits nothing, or hits an object whose name differs from the non-tap
			// collider's name, counts as a tap. The check compares names, so any other object with
			// that same name also blocks the tap.
			if (hitTag == string.Empty || hitTag != nonTapAreName)
			{
				OnTap();
				return true;
			}

			return false;
		}

		private RaycastHit2D GetRaycastHit()
		{
			return Physics2D.Raycast
			( 
				new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y),
				Vector2.zero, 
				0f 
			);
		}
	}
}
