/*
 * Positions the main camera horizontally relative to the current level. Initialize places the left
 * and right boundary transforms just outside the viewport edges and moves the camera so that the
 * ball sits at a fixed offset from the left edge. MoveToCurrentLevel tweens the camera with
 * DOTween toward the current checkpoint and arms a flag. Tick then raises GameEvent.OnNewSpot once
 * the camera comes within 0.3 units of the target. Initialize must run before the other members
 * because it assigns cam.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Zenject;

namespace SolraVio {

	public class CameraCtrl : IInitializable, ITickable {
		
		[Serializable]
		public class Settings {
			[SerializeField] private float offSetX;
			[SerializeField] private float offsetXBoundRight = 0.5f;
			[SerializeField] private float offsetXBoundLeft = 0.5f;

			public float OffSetX { get { return offSetX; } }
			public float OffsetXBoundRight { get { return offsetXBoundRight; } }
			public float OffsetXBoundLeft { get { return offsetXBoundLeft; } }
		}

        [Serializable]
        public class SceneObjSettings {
            [SerializeField] private Transform boundRight;
            [SerializeField] private Transform boundLeft;
            [SerializeField] private Camera mainCamera;

            public Transform BoundRight { get { return boundRight; } }
            public Transform BoundLeft { get { return boundLeft; } }
            public Camera MainCamera { get { return mainCamera; } }
        }

        private readonly Settings settings;
        private readonly SceneObjSettings scSettings;

        private Transform cam;
		
		private LevelsManager levels;
		
		private Vector3 desirePos;
		private bool canCheck;

		public CameraCtrl(LevelsManager levels, Settings settings, SceneObjSettings scSettings) {
			
			this.levels = levels;
            this.settings = settings;
            this.scSettings = scSettings;
        }
		
		public void Initialize() {

            this.cam = scSettings.MainCamera.transform;
            // Viewport x = 1 is the right screen edge; its world X is taken at the near clip
            // plane.
            float rightBoardX = scSettings.MainCamera.ViewportToWorldPoint(new Vector3(1f, 0f, scSettings.MainCamera.nearClipPlane)).x;
			scSettings.BoundRight.SetPosX(rightBoardX + settings.OffsetXBoundRight);

            this.scSettings.BoundLeft.SetPosX(LeftCamEdge - settings.OffsetXBoundLeft);

            if (levels.CurrentLevel == null) {
				Debug.LogError("CurrentLevel is NULL");
			}

            // The camera X is chosen so that the left view edge lands at ball X + OffSetX. For
            // example, with a half-width of 6.5, ball X 2 and OffSetX -4, the camera goes to 4.5
            // and the left edge sits at 0.5.
            cam.SetPosX(levels.CurrentLevel.BallPos.x + RealOffSetX + settings.OffSetX);
		}
		
		public float LeftCamEdge { get { return scSettings.MainCamera.ViewportToWorldPoint(new Vector3(0f, 0f, scSettings.MainCamera.nearClipPlane)).x; } }
		
		/// <summary>
		/// This is camera X minus left edge X, which is half the visible width for an unrotated
		/// camera and does not depend on where the camera is.
		/// </summary>
		public float RealOffSetX { get { return cam.position.x - LeftCamEdge; } }
		
		public void MoveToCurrentLevel(float speed) {

            desirePos = new Vector3(levels.CurrentCheckPoint.x + RealOffSetX + settings.OffSetX, cam.position.y, cam.position.z);
			
			// The second argument of DOMove is the tween duration, so "speed" is a time in seconds
			// rather than a velocity.
			cam.DOMove(desirePos, speed);

			// Arming the flag after starting the tween lets Tick report the arrival exactly once.
			canCheck = true;
        }

		public void SetToCurrentLevel() {

            // The camera jumps straight to the checkpoint and canCheck is left unset, so no
            // OnNewSpot event follows.
            this.cam.transform.position = new Vector3(levels.CurrentCheckPoint.x + RealOffSetX + settings.OffSetX, cam.position.y, cam.position.z);
		}
		
		public void Tick() {
			// Before the first MoveToCurrentLevel call, canCheck is false, so the default zero
			// desirePos never triggers the event.
			if (Math.Abs(cam.position.x - desirePos.x) < 0.3f && canCheck) {
                GameEvent.OnNewSpot.Invoke();
				canCheck = false;;
			}
		}
		
		
    }
}
