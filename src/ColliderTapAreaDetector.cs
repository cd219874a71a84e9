using UnityEngine;

// ReSharper disable once CheckNamespace
namespace SolraVio
{
    /// <summary>
    /// Only works for 2D colliders!
    /// </summary>
    public class ColliderTapAreaDetector : MonoBehaviour
    {
        [SerializeField]
        string nonTapAreaName;

        public static System.Action OnCanPunch = delegate { };

        /// <summary>
        /// Polls every frame for a new left-button or touch press.
        /// </summary>
        void Update()
        {	
            check2DObjectClicked();	
        }
        
        void check2DObjectClicked( ) 
        {
            if( Input.GetMouseButtonDown(0) ) 
            {
                Debug.Log("Mouse is pressed down");

                // Zero-length ray at the tapped world point only hits a collider that contains
                // that point.
                RaycastHit2D direction 
                    = Physics2D.Raycast( new Vector2( Camera.main.ScreenToWorldPoint(Input.mousePosition).x, 
                        Camera.main.ScreenToWorldPoint(Input.mousePosition).y ), Vector2.zero, 0  );
		
                string nonClickableTag = string.Empty;

                if (direction)
                {
                    nonClickableTag = direction.collider.gameObject.name;
                }

                // A tap counts when it hits nothing or hits any object but the one named
                // nonTapAreaName, which blocks the punch.
                if (nonClickableTag == string.Empty || nonClickableTag != nonTapAreaName)
                {
                    OnCanPunch.Invoke();
                }
            }

        }
    }
}
