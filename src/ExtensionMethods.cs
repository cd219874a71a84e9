/*
 * Extension methods that overwrite one part of a Unity color, position, rotation or scale and copy
 * the other components from the current value, plus helpers that wrap strings in rich-text tags
 * and a recursive lookup of a child by name. Each setter reads the current property, builds a new
 * value and assigns the whole value back, because these properties return copies that cannot be
 * changed in place.
 */
using UnityEngine;
using System.CodeDom;

namespace SolraVio
{
	public static class ExtensionMethods {

		/// <summary>
		/// Only alpha changes; red, green and blue are copied from the renderer's current color.
		/// </summary>
		public static void ColorSetAlpha (this SpriteRenderer spriteRen, float alpha) {
			Color c = spriteRen.color;
			spriteRen.color = new Color (c.r, c.g, c.b, alpha);
		}

		public static void ColorSetAlpha (this Material mat, float alpha) {
			Color c = mat.color;
			mat.color = new Color (c.r, c.g, c.b, alpha);
		}

		/// <summary>
		/// The reverse of ColorSetAlpha: red, green and blue come from newCol, and the material
		/// keeps its present alpha.
		/// </summary>
		public static void ColorSetWithoutAlpha(this Material mat, Color newCol) {
			mat.color = new Color (newCol.r, newCol.g, newCol.b, mat.color.a);
		}

		/// <summary>
		/// Leaves the renderer unchanged and only returns the adjusted color for the caller to use.
		/// </summary>
		public static Color ReturnColorWithAlpha (this SpriteRenderer spriteRen, float alpha) {
			Color c = spriteRen.color;
			return new Color (c.r, c.g, c.b, alpha);
		}

		public static Color ReturnColorWithAlpha (this Color color, float alpha) {
			return new Color (color.r, color.g, color.b, alpha);
		}

		/// <summary>
		/// The z of pos is ignored and the transform keeps its current depth, e.g. pos (1,2,9) on a
		/// transform at z 5 gives (1,2,5).
		/// </summary>
		public static void SetPos2D(this Transform trans, Vector3 pos) {
			trans.position = new Vector3 (pos.x, pos.y, trans.position.z);
		}

		public static void SetPos2D(this Transform trans, float xPos, float yPos) {
			trans.position = new Vector3 (xPos, yPos, trans.position.z);
		}
		
		public static void SetPos3D(this Transform trans, Vector3 pos) {
			trans.position = new Vector3 (pos.x, pos.y, pos.z);
		}

		public static void SetLocalPos2D(this Transform trans, float xPos, float yPos) {
			trans.localPosition = new Vector3 (xPos, yPos, trans.localPosition.z);
		}

		public static void SetPosX(this Transform trans, float xPos) {
			trans.position = new Vector3 (xPos, trans.position.y, trans.position.z);
		}

		public static void SetPosY(this Transform trans, float yPos) {
			trans.position = new Vector3 (trans.position.x, yPos, trans.position.z);
		}

		public static void SetPosZ(this Transform trans, float zPos) {
			trans.position = new Vector3 (trans.position.x, trans.position.y, zPos);
		}

		public static void SetLocalPosY(this Transform trans, float yPos) {
			trans.localPosition = new Vector3 (trans.localPosition.x, yPos, trans.localPosition.z);
		}

		public static void SetLocalPosX(this Transform trans, float xPos) {
			trans.localPosition = new Vector3 (xPos, trans.localPosition.y, trans.localPosition.z);
		}

		public static void SetAngleZ(this Transform trans, float angle) {
			trans.eulerAngles = new Vector3 (trans.eulerAngles.x, trans.eulerAngles.y, angle);
		}

		/// <summary>
		/// x and y get the same value while z keeps its current scale.
		/// </summary>
		public static void SetScaleOneValue(this Transform trans, float value) {
			trans.localScale = new Vector3 (value, value, trans.localScale.z);
		}

		public static void SetLocalAngleZ(this Transform trans, float angle) {
			trans.localEulerAngles = new Vector3 (
				trans.localEulerAngles.x, trans.localEulerAngles.y, angle);
		}

		public static void AddPosVector3(this Transform trans, Vector3 addVector) {
			trans.position = new Vector3 (
				trans.position.x + addVector.x, 
				trans.position.y + addVector.y, 
				trans.position.z + addVector.z
				);
		}

		/// <summary>
		/// Returns the world position with x replaced, without moving the transform.
		/// </summary>
		public static Vector3 ReturnPosX(this Transform trans, float newPosX) {
			return new Vector3 (newPosX, trans.position.y, trans.position.z);
		}
		
		/// <summary>
		/// Builds a Unity rich-text tag whose value is color.ToString(), so the name of the value
		/// passed becomes the color name in the markup.
		/// </summary>
		public static string StrColored (this string message, DebugColors color) {
			return string.Format ("<color={0}>{1}</color>", color.ToString (), message);
		}

		public static string StrSized (this string message, int size) {
			return string.Format ("<size={0}>{1}</size>", size, message);
		}

		public static string StrBold (this string message) {
			return string.Format ("<b>{0}</b>", message);
		}

		public static string StrItalics (this string message) {
			return string.Format ("<i>{0}</i>", message);
		}

		//	Function searches for a child by name in parent object.
		public static Transform FindDeepChild (this Transform aParent, string aName)
		{
			// Direct children are tried first through Find, and only then does the search go
			// depth-first into each child in order. A shallow match therefore wins over a deeper
			// one, and null means there is no match anywhere below.
			Transform result = aParent.Find(aName);
			if (result != null) {
				return result;
			}

			foreach(Transform child in aParent)
			{
				result = child.FindDeepChild(aName);
				if (result != null) {
					return result;
				}
			}

			return null;
		}
	}	//	public static class ExtensionMethods
}
