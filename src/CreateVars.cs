/*
 * Plain serializable data holders that Unity can store and show in the inspector: four field
 * colours, texture and sprite entries that each pair an asset path string with a colour, and
 * physics settings holding a material path and a gravity value.
 */
using UnityEngine;

namespace SolraVio
{
	#region FIELD

	#region FIELD PARTS

	[System.Serializable]
	public class FieldColorsEditor
	{
		public Color colUp;
		public Color colMiddle;
		public Color colShadow;
		public Color colGround;
	}

	[System.Serializable]
	public class SavedTexture
	{
		public string pathTexture;
		public Color color;

		/// <summary>
		/// The constructor only copies its two arguments; nothing here loads or checks the asset at
		/// the stored path.
		/// </summary>
		public SavedTexture(string pathTexture, Color color)
		{
			this.pathTexture = pathTexture;
			this.color = color;
		}
	}

	[System.Serializable]
	public class SavedSprite
	{
		public string pathSprite;
		public Color color;

		public SavedSprite(string pathSprite, Color color)
		{
			this.pathSprite = pathSprite;
			this.color = color;
		}
	}


	#endregion FIELD PARTS

	#endregion FIELD

	#region PHYSICS

	[System.Serializable]
	public class PhysicsEditorSettings
	{
		public string pathBallPh2dMat;
		public float Gravity;
	}

	#endregion PHYSICS
}
