/*
 * Sets the main camera's orthographic size so that the visible world width matches the reference
 * resolution. The new size is the target size scaled by the ratio of the screen's height/width to
 * the target's. For example, with a 960x640 target, size 6.5 and a 1920x1080 screen: 0.5625 × 6.5
 * / 0.6667 ≈ 5.48. That gives a visible width of 2 × 5.48 × 1.778 ≈ 19.5, the same as 2 × 6.5 ×
 * 1.5.
 */
using System;
using UnityEngine;
using Zenject;

namespace SolraVio {
    
    public class CameraRatioMaker : IInitializable {

        [Serializable]
        public class Settings {
            [SerializeField] private float targetWidth = 960f;
            [SerializeField] private float targetHeight = 640f;
            [SerializeField] private float targetCameraSize = 6.5f;

            public float TargetWidth { get { return targetWidth; } }
            public float TargetHeight { get { return targetHeight; } }
            public float TargetCameraSize { get { return targetCameraSize; } }
        }

        private readonly Settings settings;

        public CameraRatioMaker(Settings settings) {
            this.settings = settings;
        }

        public void Initialize() {
            
            float tagRatio = settings.TargetHeight / settings.TargetWidth;
            float curRatio = (float)Screen.height / (float) Screen.width;
            if (curRatio != tagRatio) {
                // Camera.main is the camera tagged MainCamera, so that tag must be set in the
                // scene.
                Camera.main.orthographicSize = (curRatio * settings.TargetCameraSize) / tagRatio;
            } else {
                // When the ratios match, this gives the same value as the formula above.
                Camera.main.orthographicSize = settings.TargetCameraSize;
            }
        }
    }
      
}
