/*
 * Provides a lazily created shared helper that lines up field-part transforms edge to edge and
 * recentres level roots. MathAllInLevel collects the field parts under a level's holder child and
 * sorts them by distance from the left-edge part. It then chains MathTwoObjects so each part is
 * moved against the previous, already placed one. AlignLevelPos detaches a level's children, moves
 * the root to the centre of its outer field parts and its top and bottom markers, then reattaches
 * the children. BallPosSet places an object on top of a field's collider.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SolraVio
{ 
	public class MatchHelper
	{
		/// <summary>
		/// Created on the first GetInstance call; the public constructor still allows separate
		/// instances that do not share this one.
		/// </summary>
		private static MatchHelper instance;

		public MatchHelper(){}

		public static MatchHelper GetInstance ()
		{
			if (instance == null) instance = new MatchHelper ();
			return instance;
		}

		/// <summary>
		/// Matching position of the FP
		/// </summary>
		public void MathTwoObjects(Transform fieldStatic, Transform fieldAdj, bool isLevelMatch)
		{
			// Passing the same transform as both fields logs an error and leaves it unmoved.
			if (fieldStatic.Equals (fieldAdj)) 
			{
				Debug.LogError ("Fields the same");
				return;
			}
			Transform thisMt = fieldStatic;
			Transform adjMt = fieldAdj;

			// With isLevelMatch, edge meshes are searched under each field's holder child instead
			// of the field itself; MathAllInLevel passes false.
			if (isLevelMatch) 
			{
				thisMt = fieldStatic.FindChild (Constants._fieldPartHolder);
				adjMt = fieldAdj.FindChild (Constants._fieldPartHolder);
			}
			MeshFilter[] ter1 = thisMt.GetComponentsInChildren<MeshFilter>();
			MeshFilter[] ter2 = adjMt.GetComponentsInChildren<MeshFilter>();

			// Picks which edges meet: if the static field is on the left, its right-top edge mesh
			// is joined to the adjacent field's left-top edge mesh, otherwise the reverse.
			bool isStaticLeft = fieldStatic.position.x < fieldAdj.position.x;

			Transform edgeMeshTrans1 = null;
			Mesh edgeMesh1 = null;
			Sides firstEdge = isStaticLeft ? Sides.RightTop : Sides.LeftTop;
			edgeMeshTrans1 = Tools.FindEdgeMeshs (ter1, firstEdge);
			edgeMesh1 = edgeMeshTrans1.GetComponent<MeshFilter>().sharedMesh;

			Transform edgeMeshTrans2 = null;
			Mesh edgeMesh2 = null;
			Sides sndEdge = isStaticLeft ? Sides.LeftTop : Sides.RightTop;
			edgeMeshTrans2 = Tools.FindEdgeMeshs(ter2, sndEdge);
			edgeMesh2 = edgeMeshTrans2.GetComponent<MeshFilter>().sharedMesh;

			int fistVertIndex = 0;
			int secndVertIndex = 0;
			if (isStaticLeft) 
			{
				fistVertIndex = 0;
				secndVertIndex = 1;
			} 
			else 
			{
				fistVertIndex = 1;
				secndVertIndex = 0;
			}
			Vector3 posEdgeE1 = edgeMeshTrans1.TransformPoint(edgeMesh1.vertices[fistVertIndex]);
			// diff is the offset from the adjacent edge vertex to the adjacent field's origin.
			// Adding it to the static vertex's world position moves only fieldAdj, so that the two
			// vertices coincide. Example: static vertex at (5,0), adjacent vertex at (7,1) with
			// origin (6,0) gives diff (-1,-1), and the new origin (4,-1) puts the vertex at (5,0).
			Vector3 diff = fieldAdj.position - edgeMeshTrans2.TransformPoint(edgeMesh2.vertices[secndVertIndex]);
			fieldAdj.position = posEdgeE1 + diff;
		}

		/// <summary>
		/// Matching all fieldparts in level
		/// </summary>
		public void MathAllInLevel(Transform level)
		{
			if (level == null)
			{
				Debug.LogError("Level isn't assigned");
				return;
			}
			Transform thisMt = level.FindChild(Constants._fieldPartHolder);
			if (thisMt != null)
			{
				List<Transform> fpList = new List<Transform>();
				// Only direct children whose names contain the field-part constant or "FieldPart"
				// are collected; other children are ignored.
				foreach (Transform fp in thisMt)
				{
					if (fp.name.Contains(Constants._fieldPt) 
						|| fp.name.Contains("FieldPart"))
					{
						fpList.Add(fp);
					}
				}
				Transform leftEdge = Tools.FindEdgeTrans(fpList.ToArray(), Sides.LeftTop);
				// Sortiranie
				fpList = fpList.OrderBy(x => Vector2.Distance(leftEdge.position,x.transform.position)).ToList();
				for (int i = 0; i < fpList.Count; i++)
				{
					if (i > 0) MathTwoObjects(fpList[i-1], fpList[i], false);
				}
			}
			else
			{
				Debug.LogError("Object: " + level.name + " doesn't contain '" + 
                               Constants._fieldPartHolder + "' objecter");
			}
		}

		/// <summary>
		/// Setting position to ball
		/// </summary>
		public void BallPosSet(Transform ballPosObj,Transform fieldAbove)
		{
			BoxCollider2D[] boxCols = fieldAbove.GetComponentsInChildren<BoxCollider2D>();
			Vector2 offset = boxCols[0].offset;
			Vector2 size = boxCols[0].size;
			// Sets Y to the top of the first BoxCollider2D found: field Y plus half the collider
			// height plus its offset Y. Example: field y 2, size.y 1 and offset.y 0.25 give 2.75.
			ballPosObj.SetPosY(fieldAbove.position.y + size.y/2 + offset.y);
		}

		/// <summary>
		/// Level title pos straighting
		/// </summary>
		public void AlignLevelPos(Transform level)
		{
			Transform fpHolder = level.FindChild (Constants._fieldPartHolder);
			if (fpHolder == null) {
				Debug.LogError ("fieldPartHolder == null");
				return;
			}
			List<Transform> fpList = new List<Transform> ();
			foreach (Transform fp in fpHolder) 
			{
				if (fp.name.Contains (Constants._fieldPt)
				    || fp.name.Contains ("FieldPart")) 
				{
					fpList.Add (fp);
				}
			}
			Transform fieldLeft = Tools.FindEdgeTrans (fpList.ToArray (), Sides.LeftTop);
			Transform fieldRight = Tools.FindEdgeTrans (fpList.ToArray (), Sides.RightTop);

			Transform topObj = level.FindChild (Constants._topObj);
			Transform buttomObj = level.FindChild (Constants._buttomObj);
			if (topObj == null)
			{
				Debug.LogError (ExtensionMethods.StrColored("topObj is null in level ",DebugColors.red) + level.name);	
				return;
			}
			if (buttomObj == null) 
			{
				Debug.LogError (ExtensionMethods.StrColored("buttomObj is null in level ",DebugColors.red) + level.name);	
				return;
			}

			// New transform for contain other trans.
			List<Transform> cleanLevel = new List<Transform> ();
			// Children are copied into a list first, because detaching them while enumerating the
			// transform would change the set being enumerated.
			foreach (Transform item in level) 
			{
				cleanLevel.Add (item);
			}
			foreach (Transform item in cleanLevel)
			{
				item.SetParent (null);
			}
			// Example: a left part at x -4 and a right part at x 6 give an X of 1; Y is the same
			// kind of midpoint between the top and bottom markers.
			float avarX = Tools.GetAvarage (new float[2]{ fieldLeft.position.x,fieldRight.position.x } );
			float avarY = Tools.GetAvarage (new float[2]{ topObj.position.y, buttomObj.position.y } );
			level.SetPos2D (avarX, avarY);

			foreach (Transform item in cleanLevel)
			{
				// SetParent keeps world positions by default, so the children stay in place and
				// only the level root's pivot shifts.
				item.SetParent (level);
			}
		}
	}

}
