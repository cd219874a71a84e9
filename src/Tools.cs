/*
 * Static helpers used across the game. They parse numbers and substrings out of strings, give
 * camera corner positions, random values, averages and percentages, and do edge and size math on
 * transforms and sprites. Coroutines fade colors or slide anchored positions over time, and
 * loaders read assets from Resources after cutting a path down to the part between two markers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;

namespace SolraVio
{
    public class Tools
    {	
		#region "Variables"

        readonly string strEDGE_HELPER = "EdgeHelper";
		#endregion

		#region "Constructors"
		public Tools(){}
		#endregion 

		//---------------------------------------------
		#region "Functions"

		public static int GetIntFromString(string input) {
			
			// Takes the first run of digits, e.g. "level12_3" gives 12. With no digits, or a run
			// too large for int, TryParse fails, so the error is logged and 0 is returned.
			string result = Regex.Match(input, @"\d+").Value;

			int retInt = 0;
			//	Check if valid
			if (int.TryParse (result, out retInt)) {
			} else {
				Debug.LogError("Can't parse integer value from string ".StrColored(DebugColors.red) + input);
			}
			return retInt;
		}

		/// <summary>
		/// Viewport (0,0) at the near clip plane is the bottom-left corner in world space; LT and
		/// RT use (0,1) and (1,1). All three need a camera tagged as main.
		/// </summary>
		public static Vector3 LBCamPos {
			get { 
				return Camera.main.ViewportToWorldPoint(
					new Vector3(0, 0, Camera.main.nearClipPlane)
					);
			}
		}

		public static Vector3 LTCamPos {
			get {
				return Camera.main.ViewportToWorldPoint(
					new Vector3(0, 1, Camera.main.nearClipPlane)
					);
			}
		}

		public static Vector3 RTCamPos {
			get {
				return Camera.main.ViewportToWorldPoint(
					new Vector3(1, 1, Camera.main.nearClipPlane)
					);
			}
		}

		/// <summary>
		/// Unity's integer Range excludes max, e.g. (0,3) gives 0, 1 or 2; the float overload below
		/// includes max.
		/// </summary>
		public static int RandomInt(int min, int max) {
			return Random.Range (min, max);
		}

		public static float RandomFloat(float min, float max) {
			return Random.Range (min, max);
		}

		public static float GetAvarage(float[] arr) {
			float retVal = 0;
			foreach (float item in arr) {
				retVal += item;
			}
			// An empty array divides 0 by 0 and gives NaN.
			return retVal/arr.Length;
		}

		//	percentage calculation
		public static int GetPrecentage(int aFrom, int bPart) {
			// Results are truncated and capped: (200, 50) gives 25, (3, 1) gives 33, and any part
			// at or above the whole gives 100.
			float from = aFrom;
			float part = bPart;

			//	for avoid dividing by zero situation
			if (aFrom <= bPart) {
				return 100;
			}

			//	Standart calculation
			float res = (part * 100f) / from;
			return (int)res;
		}

		//	Get text between [a] and [b]
		public static string Between(string value, string a, string b)
		{
			// Get positions for both strings.
			int posA = value.IndexOf(a);
			// LastIndexOf keeps any inner copies of b in the result, e.g. Between("[a]b]", "[",
			// "]") gives "a]b". The result is empty when a marker is missing or b ends before a
			// does.
			int posB = value.LastIndexOf(b);
			// If one or both of the strings are not found, return empty string.
			if (posA == -1)
			{
				return string.Empty;
			}
			if (posB == -1)
			{
				return string.Empty;
			}
			// Get the character position immediately after our first string.
			int adjustedPosA = posA + a.Length;
			if (adjustedPosA >= posB)
			{
				return string.Empty;
			}
			// Return string characters between these two strings.
			return value.Substring(adjustedPosA, posB - adjustedPosA);
		}//	public static string Between(string value, string a, string b)

		//	Get text after [a]
		public static string After(string value, string a)
		{
			// Get positions after lastIndey for our string.
			int posA = value.LastIndexOf(a);
			// If the string is not found, return empty string.
			if (posA == -1)
			{
				return string.Empty;
			}
			// Get the character position immediately after our first string.
			int adjustedPosA = posA + a.Length;
			// When a is at the very end there is nothing after it, so After("x/y/", "/") is empty,
			// while After("x/y/z", "/") gives "z" from the last slash.
			if (adjustedPosA >= value.Length)
			{
				return string.Empty;
			}
			// Return string characters after our string.
			return value.Substring(adjustedPosA);
		}	//	public static string After(string value, string a)

		public static Color SetAlpha(Color col, float alpha) {
			return new Color (col.r, col.g, col.b, alpha);
		}

		#endregion

		/// <summary>
		/// Treats localScale as the object's size, centred on its position, and ignores rotation
		/// and parent scale; e.g. position (0,0) and scale (2,4) give RightTop (1,2).
		/// </summary>
		public static Vector2 FindEdge(Transform obj, EdgesTypes edge)
		{
			float sizeX = obj.localScale.x;
			float sizeY = obj.localScale.y;

			switch (edge) {
			case EdgesTypes.LeftBottom:
				return new Vector2 (obj.position.x - sizeX / 2f, obj.position.y - sizeY / 2f);
			case EdgesTypes.LeftTop:
				return new Vector2 (obj.position.x - sizeX / 2f, obj.position.y + sizeY / 2f);
			case EdgesTypes.RightBottom:
				return new Vector2 (obj.position.x + sizeX / 2f, obj.position.y - sizeY / 2f);
			case EdgesTypes.RightTop:
				return new Vector2 (obj.position.x + sizeX / 2f, obj.position.y + sizeY / 2f);
			default:
				return Vector2.zero;
			}
		}
		
		// for standart shader size == world size
		public static Vector2 GetWorldSize(Transform trans) {
			return new Vector2 (trans.localScale.x, trans.localScale.y);
		}
		public static bool IsOdd(int value) { return !((value % 2) == 0); }

		public static Vector2 GetWorldSize(SpriteRenderer spriteRen) {
			// Multiplies the sprite bounds by the local scale, so a 2x1 sprite at scale (3,3)
			// measures 6x3; parent scale is not included.
			float x = (spriteRen.sprite.bounds.size.x) * spriteRen.transform.localScale.x;
			float y = (spriteRen.sprite.bounds.size.y) * spriteRen.transform.localScale.y;
			return new Vector2 (x,y);
		}
		
		public static void SetWorldSize(Transform trans, Vector2 worldSize) {
			trans.localScale = new Vector2 (worldSize.x, worldSize.y);
		}

		public static Transform FindEdgeMeshs(MeshFilter[] arrMeshF, Sides side) {
			Transform[] arr = new Transform[arrMeshF.Length];
			for (int i = 0; i < arrMeshF.Length; i++) {
				arr [i] = arrMeshF [i].transform; 
			}
			return FindEdgeTrans (arr, side);
		}

		/// <summary>
		/// Works in two passes. The first finds the smallest and largest x; the second keeps, among
		/// transforms at about the chosen x, the one with the greatest y. Left and LeftTop use the
		/// smallest x and every other side the largest. Ties in y keep the earlier item, and an
		/// empty array returns null.
		/// </summary>
		public static Transform FindEdgeTrans(Transform[] arr, Sides side) {
			//	find edge by x, then find most maximum by y
			float minBorderX = float.MaxValue;
			float maxBorderX = float.MinValue;
			foreach (Transform item in arr) {
				if (item.position.x <= minBorderX) {
					minBorderX = item.position.x;
				}
				if (item.position.x >= maxBorderX) {
					maxBorderX = item.position.x;
				}
			}

			float edgeValue =  (side == Sides.Left || side == Sides.LeftTop) ? minBorderX : maxBorderX;
			float maxY = float.MinValue;
			Transform findedTrans = null;

			foreach (Transform item in arr) {
				if (Mathf.Approximately (item.position.x, edgeValue)) {
					if (item.position.y > maxY) {
						maxY = item.position.y;
						findedTrans = item;
					}
				}
			}
			return findedTrans;
		}

		#region Coroutine functions
        /// <summary>
        /// Must be run as a coroutine. Time adds up each frame's deltaTime, and since Color.Lerp
        /// clamps its factor, the last frame lands exactly on the target color; a duration of zero
        /// or less leaves the color unchanged. The other ChangeColor overloads and
        /// IEChangeAnchorPos work the same way.
        /// </summary>
        public static IEnumerator ChangeColor(Material target, Color color, float duration)
        {
            float time = 0;
            Color start = target.color;
            while (time < duration)
            {
                time += Time.deltaTime;
                target.color = Color.Lerp(start, color, time / duration);
                yield return null;
            }
        }

        public static bool IsRandomPass(float probability, float min, float max)
        {
            // A draw in [min, max] at or below probability passes, so min 0, max 100 and
            // probability 30 pass about 30% of the time.
            if (Random.Range(min, max) <= probability)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        //	Change color for strings
        public static IEnumerator ChangeColor(TextMesh target, Color color, float duration)
        {
            float time = 0;
            Color start = target.color;
            while (time < duration)
            {
                time += Time.deltaTime;
                target.color = Color.Lerp(start, color, time / duration);
                yield return null;
            }
        }
        //	Change color for UI
        public static IEnumerator ChangeColor(Text target, Color color, float duration)
        {
            float time = 0;
            Color start = target.color;
            while (time < duration)
            {
                time += Time.deltaTime;
                target.color = Color.Lerp(start, color, time / duration);
                yield return null;
            }
        }

        public static IEnumerator IEChangeAnchorPos(RectTransform target, Vector2 endPos, float durat)
		{
			float time = 0;
			Vector2 start = target.anchoredPosition;
			while (time < durat)
			{
				time += Time.deltaTime;
				target.anchoredPosition = Vector2.Lerp(start, endPos, time / durat);
				yield return null;
			}
		}

        public static IEnumerator ChangeColor(SpriteRenderer target, Color color, float duration)
        {
            float time = 0;
            Color start = target.color;
            while (time < duration)
            {
                time += Time.deltaTime;
                target.color = Color.Lerp(start, color, time / duration);
                yield return null;
            }
        }

        #endregion


		#region Load functions
		public static T LoadFromRes<T>(string path) {

			// Only the text between Constants._resources and Constants._dot is passed to
			// Resources.Load, which takes paths without a file extension.
			string pathFixed = Between (path, Constants._resources, Constants._dot);
			object loadRes = Resources.Load (pathFixed);
			return (T)System.Convert.ChangeType(loadRes, typeof(T));
		}

		public static Sprite LoadSprite(string path) {
			string pathFixed = Between (path, Constants._resources, Constants._dot);
			return Resources.Load<Sprite>(pathFixed); 
		}
		#endregion
    }
}
