/*
 * Wraps one level's root Transform and, in its constructor, finds the level's parts by name prefix
 * or tag. These parts are the left and right edge field meshes, the top and bottom markers, the
 * environment layers with their starting local Y, and the rabbit holder. Playable levels also get
 * a ball start point, coins, a carrot and flag pieces. The remaining members expose those
 * positions, show or hide the level and its coins, and run a coroutine that reveals coins one at a
 * time. They also shift the environment layers vertically relative to their remembered starting
 * heights. A new Level leaves parallax off and its coins hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolraVio {
	
	public class Level {
		
		public enum LevelTypes {
			ForPlay,
			BetweenLevels
		}

        public Transform[] fireWorkPoints;

		public Level(Transform level, LevelTypes lvlType, float coinsEnableStep) {
			
			// Order is derived from the level object's name by Tools.GetIntFromString.
			this.order = Tools.GetIntFromString(level.name);
			Type = lvlType;

			LevelTrans = level;

            // FindChild looks only at direct children of the level root.
            Transform fPHol = level.FindChild(Constants._fieldPartHolder);
            if (fPHol == null) {
                Debug.LogError("'FieldPartsHolder' isn't exist in level: " + level.name);
            }

            // Passing true includes inactive mesh objects in the search.
            MeshFilter[] meshFls = fPHol.GetComponentsInChildren<MeshFilter>(true);

            // Tools.FindEdgeMeshs picks the LeftTop and RightTop field pieces from these meshes.
            // Their shared mesh vertices are stored, and a piece without a mesh leaves its vertex
            // array null.
            FieldL = Tools.FindEdgeMeshs(meshFls, Sides.LeftTop);
            Mesh meshL = FieldL.GetComponent<MeshFilter>().sharedMesh;
			if (meshL == null) {
				Debug.LogError("meshL error: " + Name);
            } else {
                MeshLVertices = meshL.vertices;
            }
			
            FieldR = Tools.FindEdgeMeshs(meshFls, Sides.RightTop);
            Mesh meshR = FieldR.GetComponent<MeshFilter>().sharedMesh;
            if (meshR == null) {
                Debug.LogError("meshR error: " + Name);
            } else {
                MeshRVertices = meshR.vertices;
            }

            // The comparison is strict, so equal heights count as not going up.
            IsLevelUp = FieldR.position.y > FieldL.position.y;
			
            // The result includes the root itself and inactive descendants. When several
            // transforms match the same name test, the last one visited wins.
            Transform[] trsLvl = level.GetComponentsInChildren<Transform>(true);

            for (int i = 0; i < trsLvl.Length; i++) {

                // This else-if chain assigns each transform to at most one of bottom, top,
                // environment or rabbit holder.
                if (trsLvl[i].name.StartsWith(Constants._buttomObj)) {
					buttom = trsLvl[i];
                } else if (trsLvl[i].name.StartsWith(Constants._topObj)) {
					top = trsLvl[i];
				} else if (trsLvl[i].name.StartsWith("Environment")) {

                    parallaxMaker = trsLvl[i].GetComponent<ParallaxMaker>();

                    backPane = trsLvl[i].FindDeepChild("BackPane");
                    if(backPane != null) {
                        backPaneInitY = backPane.localPosition.y;
                    }

                    trees = trsLvl[i].FindDeepChild("Trees");
                    if (trees != null) {
                        treesInitY = trees.localPosition.y;
                    }

                    backHills = trsLvl[i].FindDeepChild("BackHills");
                    if (backHills != null) {
                        backHillsInitY = backHills.localPosition.y;
                    }

                    frontHills = trsLvl[i].FindDeepChild("FrontHills");
                    // A level may name this layer "FrontHill" instead, and that name is tried as a
                    // fallback.
                    if(frontHills == null ) {
                        frontHills = trsLvl[i].FindDeepChild("FrontHill");
                    }
                    if (frontHills != null) {
                        frontHillsInitY = frontHills.localPosition.y;
                    }
                    
                    mountains = trsLvl[i].FindDeepChild("Mountains");
                    if (mountains != null) {
                        mountainsInitY = mountains.localPosition.y;
                    }
                    
                    clouds = trsLvl[i].FindDeepChild("Clouds");
                    if (clouds != null) {
                        cloudsInitY = clouds.localPosition.y;
                    }

                } else if (trsLvl[i].name.StartsWith("RabbitsHolder")) {
                    rabbitsBackHol = trsLvl[i].GetComponent<RabbitsBackHolder>();
                }

                // This second chain is independent of the first. It runs only for ForPlay levels,
                // so BetweenLevels levels keep ballPos, Carrot and Flag unset and an empty coin
                // list, and BallPos must not be read on them.
                if (Type == LevelTypes.ForPlay) {

                    if (trsLvl[i].name.StartsWith("BallPos")) {
                        ballPos = trsLvl[i];
                    } else if (trsLvl[i].name.StartsWith("Coins")) {
                        // Enumerating a Transform yields only its direct children, and each child
                        // becomes one Coin.
                        foreach (Transform coin in trsLvl[i] ) {
                            coins.Add(new Coin(coin));
                        }
                    } else if (trsLvl[i].tag == Constants.tagCarrot) {
                        Carrot = trsLvl[i].gameObject;
                    } else if (trsLvl[i].name.Contains("FlagParent")) {
                        
                        Transform flag = trsLvl[i].FindChild("Flag");
                        if (flag != null) {
                            BoxCollider2D bC = flag.GetComponent<BoxCollider2D>();
                            if (bC != null) {
                                Flag = bC;
                            }
                        }

                        Transform hUnder = trsLvl[i].FindChild("HoleUnder");
                        if(hUnder != null) {
                            HoleUnder = hUnder;
                        }

						flagSign = trsLvl[i].FindChild("FlagSign");
                        if (flagSign != null) {

                            Animator anim = flagSign.GetComponent<Animator>();
                            if (anim != null) {
                                this.animFlagSign = anim;
                                // The sign is moved under the flag's collider so that it follows
                                // the flag. This happens only when both the Animator and Flag
                                // exist, and Flag is assigned earlier in this same branch.
                                if (Flag != null) {
                                    flagSign.SetParent(Flag.transform);
                                }
                            } else {
                                Debug.LogError("Animator is null");
                            }
                        }

                        lvlCompleteColl = trsLvl[i].FindDeepChild("LevelCompleteCollider");

					} else if(trsLvl[i].name.StartsWith(Constants._flagBottom)) {
                        flagButtomRabbit = trsLvl[i]; 
					}
				}
                // - End for statement
				//-------------------------------------------
			}

            if (buttom == null) {
                Debug.LogError("Buttom isn't exist in level: " + Name);
            }
            if (top == null) {
                Debug.LogError("Top isn't exist in level: " + Name);
            }

            // Parallax starts off. RememberInitPos records the layer positions that
            // SetInitParallax later restores.
            MakeParallax(false);

            if (parallaxMaker != null) {
                parallaxMaker.RememberInitPos();
            }

            // Coins start hidden and are revealed later by CoinsMakeActive or IECoinsMakeActive.
            CoinsMakeActive(false);

            this.coinsEnableStep = coinsEnableStep;
			
		}
		
		private readonly float coinsEnableStep;
		
		public int Order { get { return this.order; } }
		
		public Transform LevelTrans { get; private set; }
		
		public Transform FlagSign { get { return flagSign; } }
		
		public GameObject Carrot { get; private set; }
		public BoxCollider2D Flag { get; private set; }
		public bool IsLevelUp { get; private set; }
		
		public float ButtomY { get { return this.buttom.position.y; } }
		
		public float TopY { get { return this.top.position.y; } }
		
		public Vector3 BallPos { get { return this.ballPos.position; } }
		
		public Vector3 FlagButtomRabbitPos { get { return this.flagButtomRabbit.position; } }
		
		public Transform LvlCompleteColl { get { return this.lvlCompleteColl; } }
		
		public LevelTypes Type { get; private set; }
		
		public bool IsActive { get { return LevelTrans.gameObject.activeInHierarchy; } }

        public Vector3 GetPos {  get { return this.LevelTrans.position; } }

        private List<Coin> coins = new List<Level.Coin>();
		public List<Coin> Coins { get { return coins; } }

        public Transform FieldL { get; private set; }
        public Vector3[] MeshLVertices { get; private set; }
        public Transform HoleUnder { get; private set; }

        public string Name {
			get {
				if (LevelTrans != null) {
					return this.LevelTrans.name;
				} else {
					Debug.LogError("LevelTrans is null and cannot return name");
					return null;
				}
			}
		}

        public Transform FieldR { get; private set; }
        public Vector3[] MeshRVertices { get; private set; }

        public RabbitsBackHolder RabbitsBackHol { get { return rabbitsBackHol; } }
        
        // -----------------------------------
        public void SetFlagAnimClip() {
            
			if (animFlagSign != null) {
                // The selected key doubles as an Animator bool parameter name. When it is empty,
                // "FlagOrange" is written back to DataPrefsSaver and used, so each saved key must
                // match a bool parameter on the flag sign Animator.
                if (string.IsNullOrEmpty(DataPrefsSaver.instance.FlagSignKeySlc)) {
                    Debug.Log("FlagSignKeySlc is null, so FlagOrange is setted");
                    DataPrefsSaver.instance.FlagSignKeySlc = "FlagOrange";
                }
                animFlagSign.SetBool( DataPrefsSaver.instance.FlagSignKeySlc, true);
            }
            
        }

        public void MakeParallax(bool isParallax) {
			
			if (parallaxMaker != null) {
                parallaxMaker.IsMove = isParallax;
            }
		}

        public void SetInitParallax() {
            
			if(parallaxMaker != null) {
                parallaxMaker.SetInitPos();
            }
            
        }
		
		public void SetActive(bool value) {
			
			this.LevelTrans.gameObject.SetActive(value);
		}
		
		public void CoinsMakeActive(bool value) {
			foreach(Coin iCoin in coins) {
				iCoin.SetActive(value);
            }
		}

		/// <summary>
		/// Intended to run as a coroutine. For each coin it activates the object and waits for the
		/// end of frame so the Animator can initialize. It then clears IsCoin1, IsCoin2 and
		/// IsCoin5, sets animName, and waits coinsEnableStep. With 5 coins and a step of 0.2, the
		/// last coin appears after about 0.8 s plus frame waits.
		/// </summary>
		public IEnumerator IECoinsMakeActive(bool value, string animName) {
			foreach (Coin iCoin in coins) {
				iCoin.SetActive(value);
				yield return new WaitForEndOfFrame();
				// Each SetBool is guarded by isInitialized, so a coin whose Animator is not ready
				// keeps its previous state instead of being updated.
				if (iCoin.CoinAnimator.isInitialized) {
					iCoin.CoinAnimator.SetBool("IsCoin1", false);
				}
				if (iCoin.CoinAnimator.isInitialized) {
					iCoin.CoinAnimator.SetBool("IsCoin2", false);
				}
				if (iCoin.CoinAnimator.isInitialized) {
					iCoin.CoinAnimator.SetBool("IsCoin5", false);
				}
				if (iCoin.CoinAnimator.isInitialized) { 
					iCoin.CoinAnimator.SetBool(animName, true);
				}

				yield return new WaitForSeconds(coinsEnableStep);
			}
			yield return null;
		}

		
		public void SetPos2D(Vector3 pos) {
			LevelTrans.SetPos2D(pos);
		}

		public void SetPos2D(float xPos, float yPos) {
			LevelTrans.SetPos2D(xPos, yPos);
		}

        public void SetPos3D(Vector3 pos) {
            LevelTrans.position = pos;
        }
		// --------------------------------
		// - Methodes for Environment


        public void SetInitPosEnviron() {

            // Restores every environment layer to the local Y recorded in the constructor. Layers
            // that were not found are skipped by HelpSetPosEnviron.
            HelpSetPosEnviron(backPane, backPaneInitY);
            HelpSetPosEnviron(frontHills, frontHillsInitY);
            HelpSetPosEnviron(backHills, backHillsInitY);
            HelpSetPosEnviron(mountains, mountainsInitY);
            HelpSetPosEnviron(trees, treesInitY);
            HelpSetPosEnviron(clouds, cloudsInitY);

        }

        /// <summary>
        /// All layers move by the same amount from their own starting height. For example, trees
        /// starting at 1.5 with a yValue of -2 end at -0.5.
        /// </summary>
        public void SetPos4Environ(float yValue) {

            HelpSetPosEnviron(backPane, backPaneInitY + yValue);
            HelpSetPosEnviron(frontHills, frontHillsInitY + yValue);
            HelpSetPosEnviron(backHills, backHillsInitY + yValue);
            HelpSetPosEnviron(mountains, mountainsInitY + yValue);
            HelpSetPosEnviron(trees, treesInitY + yValue);
            HelpSetPosEnviron(clouds, cloudsInitY + yValue);
        }

        private void HelpSetPosEnviron(Transform trans, float yValue) {
            if(trans != null) {
                trans.SetLocalPosY(yValue);
            }

        }


        /// <summary>
        /// Keeps a coin's Transform together with the Animator fetched once at construction. The
        /// Animator is null if the coin has none.
        /// </summary>
        public class Coin {

			private readonly Transform coinTrans;
            private readonly Animator animator;
			
			public Coin(Transform coinTrans) {
				this.coinTrans = coinTrans;
                this.animator = coinTrans.GetComponent<Animator>();
            }

			public Transform CoinTrans { get { return this.coinTrans; } }
            public Animator CoinAnimator { get { return this.animator; } }


            public void SetActive(bool value) {
				CoinTrans.gameObject.SetActive(value);
			}
        }
		// -----------------------------------
		
		private readonly int order;
		
		/// <summary>
		/// The readonly fields can only be assigned inside the constructor's scan and stay fixed
		/// for the life of the Level.
		/// </summary>
		private readonly Transform flagSign;
        private Transform top;
		private Transform buttom;
		private Transform ballPos;
		private readonly Transform backPane;
		private readonly Transform mountains;
        private readonly Transform backHills;
        private readonly Transform frontHills;
        private readonly Transform trees;
		private readonly Transform clouds;
		private Animator animFlagSign;
        private Transform flagButtomRabbit;
        private Transform lvlCompleteColl;

        private readonly float backPaneInitY;
        private readonly float mountainsInitY;
        private readonly float backHillsInitY;
        private readonly float frontHillsInitY;
        private readonly float treesInitY;
        private readonly float cloudsInitY;

        private ParallaxMaker parallaxMaker;
        private RabbitsBackHolder rabbitsBackHol;
	}
}
