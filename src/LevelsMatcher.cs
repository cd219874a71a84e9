/*
 * Runs once at initialization and walks the LevelsManager's play levels first, then its between
 * levels. Through the shared MatchHelper instance, it joins each level's field parts unless the
 * level's Order is listed in the matching exception array, and then recentres every level
 * regardless. A listed Order only skips the joining step, and the order of entries in the
 * exception arrays does not matter.
 */
using UnityEngine;
using System;
using Zenject;

namespace SolraVio
{ 
	public class LevelsMatcher : IInitializable
	{
		[Serializable]
		public class Settings
		{
			/// <summary>
			/// Values are compared with Level.Order of play levels; a listed level is still
			/// recentred, but its field parts are left where they are.
			/// </summary>
			[SerializeField] private int[] playLvlsDontMatch;
			public int[] PlayLvlsDontMatch{get{return playLvlsDontMatch;}}
			[SerializeField] private int[] btwLvlsDontMatch;
			public int[] BtwLvlsDontMatch{get{return btwLvlsDontMatch;}}
		}

        private readonly Settings settings;
		private readonly LevelsManager lvlManager;

		public LevelsMatcher (Settings settings, LevelsManager lvlManager)
		{
            this.settings = settings;
			this.lvlManager = lvlManager;
		}

		public void Initialize()
		{
			// Play levels are processed before between levels; each level is handled independently
			// of the others.
			MatchPlayLevels();
			MatchBtwLevels();
		}

		private void MatchLvl()
		{
			int btwLvlCount = lvlManager.BtwLevels.Count;
            int btwLvlExept = settings.BtwLvlsDontMatch.Length;

			for (int i = 0; i < btwLvlCount; i++)
			{
				// Checking if lvl is in exceptionList
				bool doMatch = false;
                for (int j = 0; j < btwLvlExept; j++)
				{
					if (i == j)
					{
						doMatch = true;
						break;
					}
				}
				if (doMatch)
				{
					Debug.Log(ExtensionMethods.StrColored("Match BTwLVL_",DebugColors.olive) + lvlManager.BtwLevels[i].Name);
					MatchHelper.GetInstance().MathAllInLevel(lvlManager.BtwLevels[i].LevelTrans);
				}
			}
		}

		private void MatchPlayLevels()
		{
			foreach (Level lvl in lvlManager.PlayLevels) {
				// Example: with PlayLvlsDontMatch = {2, 5}, a level with Order 5 hits the second
				// entry, sets doMatch to false and breaks; Order 3 finds no entry and is matched.
				bool doMatch = true;
                foreach (int lvlException in settings.PlayLvlsDontMatch)
				{
					if (lvl.Order == lvlException)
					{
						doMatch = false;
						break;
					}
				}
				if (doMatch)
				{
					MatchHelper.GetInstance().MathAllInLevel(lvl.LevelTrans);
				}
				// Runs after joining, so the recentring uses the adjusted field-part positions to
				// find the left and right parts.
				MatchHelper.GetInstance().AlignLevelPos(lvl.LevelTrans);
			}
		}

		private void MatchBtwLevels()
		{
			foreach (Level lvl in lvlManager.BtwLevels) {
				bool doMatch = true;
                foreach (int lvlException in settings.BtwLvlsDontMatch)
				{
					if (lvl.Order == lvlException)
					{
						doMatch = false;
						break;
					}
				}
				if (doMatch)
				{
					MatchHelper.GetInstance().MathAllInLevel(lvl.LevelTrans);
				}
				MatchHelper.GetInstance().AlignLevelPos(lvl.LevelTrans);
			}
		}

    }
}
