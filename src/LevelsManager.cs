/*
 * Builds and recycles a chain of level pieces for a side-scrolling game. At start it clones
 * prefabs from Resources into two pools: playable levels and between-level pieces. In test mode it
 * uses one level set in the scene instead. Pieces are appended in groups of four, alternating play
 * and between pieces, each placed to the right of the last and snapped edge to edge by Match.
 * LevelNext deactivates pieces that fall behind the camera, appends more when fewer than two
 * active play levels lie ahead, and moves the current level forward. RestartLevel resets per-level
 * state, effects are attached once at startup, and Initialize subscribes to the events that
 * Dispose removes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;
using Zenject;

namespace SolraVio {

  /// <summary>
  /// Zenject calls Initialize once after injection, Tick every frame and Dispose on teardown, so
  /// every spawned piece and event subscription lives from Initialize to Dispose.
  /// </summary>
  public class LevelsManager : ITickable, IInitializable, IDisposable {
    /// <summary>
    /// Only the ball's z position is read, to place each flag just in front of the ball's plane.
    /// </summary>
    [Inject] private Ball ball;

    #region fields
    /// <summary>
    /// The level the ball is currently on. It is set by Initialize, RestartNewGame and LevelNext,
    /// and read by CurrentCheckPoint, CompleteLevel and Tick.
    /// </summary>
    private Level currLvl;
    /// <summary>
    /// Holds the level that was current before the last LevelNext advance, so ResetPreviousLevel
    /// can hide its rabbits.
    /// </summary>
    private Level prevCurrLvl;
    /// <summary>
    /// The last piece appended by NewLvls. A later NewLvls(false) continues the chain from it, so
    /// it must be the rightmost active piece.
    /// </summary>
    private Level lvlLastActive;

    private readonly Settings settings;
    private readonly SceneObjSettings sceneSettings;

    private readonly ParticlesManager particlesManager;

    private Level lvlTutorial;
    private Level lvlTest;

    /// <summary>
    /// Pools hold every spawned piece, active or not. Pieces are never destroyed, only toggled
    /// active and repositioned.
    /// </summary>
    private List<Level> btwLvls = new List<Level>();
    private List<Level> playLvls = new List<Level>();

    /// <summary>
    /// CompleteLevel is attached with += in Initialize and removed in Dispose.
    /// </summary>
    private SignalLvlComplete signalLvlComplete;

    private readonly AsyncProcessor asyncProcessor;
    private readonly MenuStateTheme.Settings themeSettings;
    [Inject] private ThemesController themeCtrl;
    #endregion
    #region esPublic
    public Level CurrentLevel { get { return currLvl; } }

    public List<Level> PlayLevels { get { return playLvls; } }

    public List<Level> BtwLevels { get { return btwLvls; } }

    public bool IsLevelTest { get { return sceneSettings.IsLevelTest; } }

    /// <summary>
    /// Reads currLvl directly, so it needs Initialize to have set a current level first.
    /// </summary>
    public Vector3 CurrentCheckPoint { get { return currLvl.BallPos; } }
    #endregion

    public LevelsManager(Settings settings, SceneObjSettings sceneSettings, 
        AsyncProcessor asyncProcessor, MenuStateTheme.Settings themeSettings,
        ParticlesManager particlesManager, SignalLvlComplete signalLvlComplete) {
      this.settings = settings;
      this.sceneSettings = sceneSettings;
      this.asyncProcessor = asyncProcessor;
      this.themeSettings = themeSettings;
      this.particlesManager = particlesManager;
      this.signalLvlComplete = signalLvlComplete;
    }
    #region INITables
    /// <summary>
    /// Both branches end with currLvl set and a level active. The event subscriptions at the end
    /// run in either mode.
    /// </summary>
    public void Initialize() {
      if(sceneSettings.IsLevelTest) {
        if (sceneSettings.TestLevel == null) Debug.LogError("TestLevel is null");
        // If a scene object already has the test level's name, it is wrapped in place. Otherwise
        // the prefab is cloned under AllLevels.
        if (GameObject.Find(sceneSettings.TestLevel.name) == null) {
          currLvl = LevelSpawn(sceneSettings.TestLevel,
                sceneSettings.AllLevels, Level.LevelTypes.ForPlay);

          SpawnBackFx(currLvl);
          SpawnFireWorkPos(currLvl);
        } else {
          currLvl = new Level(sceneSettings.TestLevel, Level.LevelTypes.ForPlay, settings.CoinsEnableStep);
          SpawnBackFx(currLvl);
          SpawnFireWorkPos(currLvl);
        }
        // Puts the level's bottom edge on the camera's bottom edge. Example: pivot y 3 with bottom
        // 1 gives yOffs 2. With camera bottom at -5, the pivot moves to -3 and the bottom lands at
        // -5.
        float yOffs = currLvl.GetPos.y - currLvl.ButtomY;
        currLvl.SetPos2D(currLvl.GetPos.x, Tools.LBCamPos.y + yOffs);
        currLvl.SetActive(true);

        lvlTest = currLvl;
        RestartLevel(lvlTest, true);

        Debug.Log(ExtensionMethods.StrColored("Test CurrLvl: ", DebugColors.olive) + currLvl.Name);
      } else if(!sceneSettings.IsLevelTest) {
        // In normal mode every piece comes from Resources, so pieces left under AllLevels in the
        // scene would only add stray objects.
        if (sceneSettings.AllLevels.childCount > 0) Debug.LogError("Please, remove unnecessary levels from 'AllLevels'");

        Transform[] arr = Resources.LoadAll<Transform>("Levels");

        Transform playLvlHolder = new GameObject("LevelsHolder").transform;
        playLvlHolder.parent = sceneSettings.AllLevels;

        playLvls = LevelsSpawn(arr, playLvls, playLvlHolder, Level.LevelTypes.ForPlay);
        if (settings.TutorialLevel == null) Debug.LogError("TutorialLevel is null");
        // Effects are attached once here because pieces are reused rather than respawned. The
        // tutorial is found by matching the clone's name, which LevelSpawn keeps equal to the
        // prefab name.
        foreach (Level lvl in playLvls) {
          RestartLevel(lvl, true);

          SpawnBackFx(lvl);
          SpawnFireWorkPos(lvl);
          lvl.FlagSign.AddPosVector3(settings.FlagSignAddPos);

          if (lvl.Name == settings.TutorialLevel.name) {
            lvlTutorial = lvl;
          }

          // Scales only x. Example: width 2 with CoeffHoleUnder 1.5 becomes 3.
          if (lvl.HoleUnder != null) lvl.HoleUnder.localScale = 
            new Vector3(lvl.HoleUnder.localScale.x * settings.CoeffHoleUnder
            , lvl.HoleUnder.localScale.y, lvl.HoleUnder.localScale.z);

          if (lvl.Flag != null) {
            lvl.Flag.transform.position = new Vector3(lvl.Flag.transform.position.x, 
              lvl.Flag.transform.position.y, ball.TransBall.position.z + 0.2f);
          } else Debug.LogError("Flag is null in " + lvl.Name);
        }

        arr = Resources.LoadAll<Transform>("BtwLevels");

        Transform btwLvlHolder = new GameObject("BtwLvlsHolder").transform;
        btwLvlHolder.parent = sceneSettings.AllLevels;
        btwLvls = LevelsSpawn(arr, btwLvls, btwLvlHolder, Level.LevelTypes.BetweenLevels);

        // Resets the tutorial again when it has not been passed, since NewLvls(true) will start
        // the run with it.
        if (!DataPrefsSaver.instance.IsTutorialPassed) RestartLevel(lvlTutorial, true);
        // Sorting happens after spawning, so PlayLevels and BtwLevels are ordered by Order rather
        // than by Resources load order.
        playLvls = playLvls.OrderBy(o => o.Order).ToList();
        btwLvls = btwLvls.OrderBy(o => o.Order).ToList();

        // Builds the first chain from the freshly spawned, all-inactive pools.
        RestartNewGame();

      }

      signalLvlComplete += CompleteLevel;
      GameEvent.OnThemeChange += OnThemeChange;
    }

    public void Dispose() {
      signalLvlComplete -= CompleteLevel;
      GameEvent.OnThemeChange -= OnThemeChange;
    }

    /// <summary>
    /// Debug aid: pressing T logs the current level's name.
    /// </summary>
    public void Tick() {
      if(Input.GetKeyDown(KeyCode.T)) {
        Debug.Log(ExtensionMethods.StrColored("CurrLvl: ", DebugColors.blue) + currLvl.Name);
      }
    }
    #endregion
    #region publics

    /// <summary>
    /// Advances currLvl to the closest active play level to its right. Every piece left behind the
    /// camera is deactivated first.
    /// </summary>
    public void LevelNext() {
      int lvlsCount = 0;
      Level lvlNearest = null;
      float dist = float.MaxValue;

      if (playLvls.Count == 0) Debug.LogError("playLvls.Count == 0");

      foreach (Level l in btwLvls) {
        CheckLevelActual(l);
      }

      foreach (Level l in playLvls) {
        CheckLevelActual(l);
        if (l.IsActive) {
          // Only play levels strictly to the right count. Example: current at x 0 with active
          // levels at 15 and 45 gives count 2 and nearest 15.
          if (l.GetPos.x > currLvl.GetPos.x) {
            lvlsCount++;
            float newDist = l.GetPos.x - currLvl.GetPos.x;
            if (dist > newDist) {
              dist = newDist;
              lvlNearest = l;
            }
          }
        }
      }

      // With fewer than two levels ahead, four more pieces are appended after lvlLastActive.
      // lvlNearest was already chosen before this, so new pieces only matter on the retry below.
      if (lvlsCount < 2) NewLvls(false);

      if (lvlNearest != null) {
        RestartLevel(lvlNearest, true);

        prevCurrLvl = currLvl;
        currLvl = lvlNearest;

        recursSaver = 0;
      } else {
        Debug.LogError("lvlNearest is NUll: \n Current Level: " + currLvl.Name);
        // If no level lay ahead, the call repeats so the pieces just appended can be found.
        // recursSaver allows at most four repeats and is reset to 0 on success.
        if (recursSaver < 4) {
          recursSaver++;
          LevelNext();
        }
      }
    }

    private int recursSaver;

    /// <summary>
    /// Returns early when there is no previous level or it has no rabbit holder.
    /// </summary>
    public void ResetPreviousLevel() {
      if (prevCurrLvl == null) return;
      if (prevCurrLvl.RabbitsBackHol == null) return;

      prevCurrLvl.RabbitsBackHol.SetActiveAllRabbits(false);
    }

    /// <summary>
    /// With isReActive, coins are switched off and a coroutine turns them back on using the theme's
    /// coin animation key, and the carrot is shown or hidden by a random roll. In every non-null
    /// case the rabbits are hidden and the flag component is enabled.
    /// </summary>
    public void RestartLevel(Level level, bool isReActive) {
      if (level != null) {
        if (isReActive) {
          level.CoinsMakeActive(false);
          asyncProcessor.StartCoroutine(level.IECoinsMakeActive(true, themeCtrl.CoinAnimKey));

          if (level.Carrot != null) {
            // The roll uses the settings' carrot chance and its min and max bounds, so the carrot
            // differs between visits to the same level.
            level.Carrot.SetActive(
              Tools.IsRandomPass(settings.CarrotChance, settings.MinCarrotChance,
                settings.MaxCarrotChance));
          }
        }

        if (level.RabbitsBackHol != null)
          level.RabbitsBackHol.SetActiveAllRabbits(false);

        if (level.Flag != null) {
          level.Flag.enabled = true;
        } else {
          Debug.LogError("Restart level " + level.Name + " has NOT a flag");
        }
      } else {
        Debug.LogError("Restart level is NULL");
      }
    }


    /// <summary>
    /// Outside test mode it deactivates every piece, builds a new four-piece chain, and fills the
    /// gap left of the first level with a between piece. In test mode it only resets the test
    /// level.
    /// </summary>
    public void RestartNewGame() {
      if(!sceneSettings.IsLevelTest) {
        foreach (Level lvl in playLvls) {
          RestartLevel(lvl, true);
          if (lvl.IsActive) lvl.SetActive(false);
        }
        foreach (Level btw in btwLvls) {
          if (btw.IsActive) btw.SetActive(false);
        }

        List<Level> levels4Play = NewLvls(true);

        currLvl = levels4Play[0];

        Level btwLvl = FindNonActive(Level.LevelTypes.BetweenLevels);
        // Starting 10 units to the left makes Match see the between piece on the left side, so it
        // snaps to the first level's left edge.
        btwLvl.SetPos2D(levels4Play[0].GetPos.x - 10f, btwLvl.GetPos.y);
        Match(levels4Play[0], btwLvl);
        btwLvl.SetActive(true);
      } else {
        RestartLevel(lvlTest, true);
      }
    }
    #endregion

    #region parallaxManager

    /// <summary>
    /// Returns two entries: the nearest active play piece and the nearest active between piece left
    /// of lvl. Either entry is null when FindNearest finds nothing.
    /// </summary>
    public List<Level> LevelsForParallax(Level lvl) {
      List<Level> newLst = new List<Level>();
      Level lvlPlay = FindNearest(lvl, Level.LevelTypes.ForPlay);
      newLst.Add(lvlPlay);
      Level lvlBtw = FindNearest(lvl, Level.LevelTypes.BetweenLevels);
      newLst.Add(lvlBtw);
      return newLst;
    }
    #endregion
    #region privates
    /// <summary>
    /// Appends four pieces: even indices 0 and 2 are play levels, odd indices 1 and 3 are between
    /// pieces. Each is found relative to the piece before it.
    /// </summary>
    private List<Level> NewLvls(bool isFirstLvl) {
      List<Level> return2Play = new List<Level>();
      for (int i = 0; i < 4; i++) {
        Level lvl = null;
        if (!Tools.IsOdd(i)) {
          if (i == 0) {
            // On a new game, the first level is the tutorial until it is passed, otherwise a
            // random inactive level. It is then aligned to the camera bottom as in Initialize.
            if (isFirstLvl) {
              lvl = DataPrefsSaver.instance.IsTutorialPassed ? FindNonActive(Level.LevelTypes.ForPlay) : lvlTutorial;
              float yOffs = lvl.GetPos.y - lvl.ButtomY;
              lvl.SetPos2D(lvl.GetPos.x, Tools.LBCamPos.y + yOffs);
            } else {
              lvl = FindProperLvl(lvlLastActive, Level.LevelTypes.ForPlay);
            }
          } else {
            // Index 2 follows the between piece at index 1. Index 0 in a continuing run follows
            // lvlLastActive.
            lvl = FindProperLvl(return2Play[i - 1], Level.LevelTypes.ForPlay);
          }
        } else {
          lvl = FindProperLvl(return2Play[i - 1], Level.LevelTypes.BetweenLevels);
          if (lvl == null) Debug.LogError("ilv between is " + ExtensionMethods.StrColored("NULL", DebugColors.red));
        }

        lvl.SetActive(true);
        // Between pieces carry no coins or carrot, so only play pieces are restarted.
        if (lvl.Type == Level.LevelTypes.ForPlay)
          RestartLevel(lvl, true);

        lvl.SetFlagAnimClip();

        return2Play.Add(lvl);
        // Updated each pass, so after the loop it points at index 3, the between piece that the
        // next NewLvls continues from.
        lvlLastActive = return2Play[return2Play.Count - 1];
      }

      return return2Play;
    }

    /// <summary>
    /// Moves lvldAdj so its touching edge vertex lands on lvlStatic's edge vertex. Vertex 0 of the
    /// right field meets vertex 1 of the left field, and the reverse when the static piece is on
    /// the right.
    /// </summary>
    private void Match(Level lvlStatic, Level lvldAdj) {
      bool isStaticLeft = lvlStatic.GetPos.x < lvldAdj.GetPos.x;

      int i_1 = 0;
      int i_2 = 0;

      Transform f_1 = null;
      Vector3[] mesh_1 = null;

      Transform f_2 = null;
      Vector3[] mesh_2 = null;

      if (isStaticLeft) {
        i_1 = 0; i_2 = 1;
        f_1 = lvlStatic.FieldR; mesh_1 = lvlStatic.MeshRVertices;
        f_2 = lvldAdj.FieldL; mesh_2 = lvldAdj.MeshLVertices;
      }
      else {
        i_1 = 1; i_2 = 0;
        f_1 = lvlStatic.FieldL; mesh_1 = lvlStatic.MeshLVertices;
        f_2 = lvldAdj.FieldR; mesh_2 = lvldAdj.MeshRVertices;
      }

      Vector3 worldPos = f_1.TransformPoint(mesh_1[i_1]);
      // difPos is the adjacent piece's pivot measured from its own edge vertex. Example: static
      // edge at (10,2,0) and adjacent pivot (25,0,0) with edge (23,1,0) give difPos (2,-1,0). The
      // new pivot is (12,1,0), which puts the edge at (10,2,0).
      Vector3 difPos = lvldAdj.GetPos - f_2.TransformPoint(mesh_2[i_2]);

      lvldAdj.SetPos3D(worldPos + difPos);
    }

    /// <summary>
    /// Deactivates a piece once its pivot is more than DistInactive behind the camera. Example:
    /// camera x 50 with DistInactive 20 turns off pieces with x &lt; 30. It also hides the rabbit
    /// card and resets parallax, even for pieces already off.
    /// </summary>
    private void CheckLevelActual(Level lvl) {
      if (Camera.main.transform.position.x - settings.DistInactive > lvl.GetPos.x) {
        lvl.SetActive(false);

        if (lvl.RabbitsBackHol != null) 
          lvl.RabbitsBackHol.ShowRabbitCard(false);

        lvl.SetInitParallax();
      }
    }

    /// <summary>
    /// Draws random pieces from the pool until an inactive one, placed 15 units right of lvlBfr and
    /// snapped by Match, fits the camera's vertical bounds. Between pieces must also keep their
    /// right field below PointToDown.
    /// </summary>
    private Level FindProperLvl(Level lvlBfr, Level.LevelTypes lvlNeededType) {
      List<Level> arr = null;

      if (lvlNeededType == Level.LevelTypes.BetweenLevels) {
        arr = btwLvls;
      }
      else if (lvlNeededType == Level.LevelTypes.ForPlay) {
        arr = playLvls;
      }

      int i = 0;
      bool isLvlFind = false;
      Level lvl = null;
      while (isLvlFind == false) {
        lvl = arr[Tools.RandomInt(0, arr.Count)];
        if (lvl.IsActive == false) {
          lvl.LevelTrans.SetPosX(lvlBfr.GetPos.x + 15f);

          Match(lvlBfr, lvl);

          if (lvlNeededType == Level.LevelTypes.BetweenLevels) {
            if (lvl.ButtomY > Tools.LBCamPos.y) {
              if (lvl.TopY < Tools.RTCamPos.y) {
                if (lvl.FieldR.position.y < sceneSettings.PointToDown.position.y) {
                  isLvlFind = true;
                }
              }
            }
          } else if (lvlNeededType == Level.LevelTypes.ForPlay) {

            // When true, only the tutorial is accepted as a play level here. When false, the
            // tutorial is rejected.
            if(settings.UseTutLvlInGame) {
              if (lvl.ButtomY > Tools.LBCamPos.y) {
                if (lvl.TopY < Tools.RTCamPos.y && lvl.Name == settings.TutorialLevel.name) {
                  isLvlFind = true;
                }
              }
            } else {
                if (lvl.ButtomY > Tools.LBCamPos.y) {
                  if (lvl.TopY < Tools.RTCamPos.y && lvl.Name != settings.TutorialLevel.name) {
                    isLvlFind = true;
                  }
                }
            }

            // After more than 30 draws without a fit, the search switches to the between pool, so
            // a between piece can be returned where a play level was asked for.
            if(!isLvlFind && i > 30) {
              lvlNeededType = Level.LevelTypes.BetweenLevels;
              arr = btwLvls;
            }
          }
        }

        i++;
        // Stops after 61 draws and returns the last piece drawn. That piece was moved only if it
        // was inactive.
        if (i > 60) {
          Debug.LogError("Recycle more than 60 times in FindRightLvl: " + lvlBfr.Name);
          break;
        }
      }
      
      // Restarts only when the search still targets play levels, so a fallback between piece is
      // not restarted.
      if (lvlNeededType == Level.LevelTypes.ForPlay && lvl!= null) {
        RestartLevel(lvl, true);
      }

      return lvl;
    }

    /// <summary>
    /// Appends to the given list and returns that same list.
    /// </summary>
    private List<Level> LevelsSpawn(Transform[] arr, List<Level> list2Add, Transform parent,
        Level.LevelTypes levelType) {

      for (int i = 0; i < arr.Length; i++) {
        list2Add.Add(LevelSpawn(arr[i], parent, levelType));
      }

      return list2Add;
    }

    /// <summary>
    /// The clone keeps the prefab's name so name checks against the tutorial prefab work. It starts
    /// inactive, and its local y is zeroed under the holder.
    /// </summary>
    private Level LevelSpawn(Transform transLevel, Transform parent, Level.LevelTypes levelType) {
      Transform spawnLvl;
      spawnLvl = UnityEngine.Object.Instantiate(transLevel, transLevel.position, transLevel.rotation);
      spawnLvl.name = transLevel.name;
      spawnLvl.parent = parent;
      spawnLvl.gameObject.SetActive(false);
      spawnLvl.localPosition = new Vector3(spawnLvl.localPosition.x, 0f, spawnLvl.localPosition.z);
      return new Level(spawnLvl, levelType, settings.CoinsEnableStep);
    }

    /// <summary>
    /// Picks a random piece, rerolling up to 50 times while it is the tutorial when the tutorial is
    /// not allowed in game. It then rerolls up to 50 more times while the piece is active, and
    /// returns the last draw if the limit is hit.
    /// </summary>
    private Level FindNonActive(Level.LevelTypes lvlNeededType) {
      List<Level> arr = null;
      if (lvlNeededType == Level.LevelTypes.BetweenLevels) {
        arr = btwLvls;
      }
      else if (lvlNeededType == Level.LevelTypes.ForPlay) {
        arr = playLvls;
      }

      Level lvl = arr[Tools.RandomInt(0, arr.Count)];

      if(!settings.UseTutLvlInGame) {
        int numWhile = 0;
        while(lvl.Name == settings.TutorialLevel.name) {
          lvl = arr[Tools.RandomInt(0, arr.Count)];
          numWhile++;
          if(numWhile > 50) {
            Debug.LogError("Cannot find non tutorial levevl " + lvlNeededType.ToString());
            break;
          }
        }  
      }

      // make sure
      int i = 0;
      while (lvl.IsActive) {
        lvl = arr[Tools.RandomInt(0, arr.Count)];
        i++;
        if (i > 50) {
          Debug.LogError("Recycle more than 50 times to find Active level type: " + lvlNeededType.ToString());
          break;
        }
      }

      return lvl;
    }

    /// <summary>
    /// Among active pieces of the type strictly left of lvl, returns the one closest in x, or null
    /// if there are none.
    /// </summary>
    private Level FindNearest(Level lvl, Level.LevelTypes type) {
      Level lvlNearest = null;
      float closest = float.MaxValue;
      foreach (Level l in (type == Level.LevelTypes.ForPlay) ? playLvls : btwLvls) {
        if (l.IsActive) {
          if (l.GetPos.x < lvl.GetPos.x) {
            float distance = Mathf.Abs(l.GetPos.x - lvl.GetPos.x);
            if (closest > distance) {
              closest = distance;
              lvlNearest = l;
            }
          }
        }
      }
      return lvlNearest;
    }

    /// <summary>
    /// The particle systems from ParticlesManager serve as templates and are cloned onto each coin,
    /// the carrot and the flag of play levels. Each clone is parented so it moves with its level.
    /// </summary>
    private void SpawnBackFx(Level lvl) {
      if (lvl.Type == Level.LevelTypes.BetweenLevels) return;

      Transform partisCoinBack = particlesManager.ReturnParticleSys(settings.ParticleCoinBack).transform;

      foreach (Level.Coin coin in lvl.Coins) {
        Transform spawnFx = UnityEngine.Object.Instantiate(partisCoinBack, Vector3.zero, partisCoinBack.rotation);
        spawnFx.name = "CoinBackParticle";
        spawnFx.parent = coin.CoinTrans;
        spawnFx.localPosition = Vector3.zero;
        // Puts the coin effect 0.1 further along z than the coin, behind it from the camera's
        // side.
        spawnFx.SetPosZ(coin.CoinTrans.position.z + 0.1f);
        spawnFx.gameObject.SetActive(true);
      }

      // carrot
      if (lvl.Carrot != null) {
        Transform carrotParticles = particlesManager.ReturnParticleSys(settings.ParticleCarrotBack).transform;
        Transform spawnFx2 = UnityEngine.Object.Instantiate(carrotParticles, Vector3.zero, carrotParticles.rotation);
        spawnFx2.name = "CarrotBackParticle";
        spawnFx2.parent = lvl.Carrot.transform;
        spawnFx2.localPosition = Vector3.zero;

        // add pos
        spawnFx2.position = new Vector3(spawnFx2.position.x + settings.PosAddBackCarrotFx.x,
        spawnFx2.position.y + settings.PosAddBackCarrotFx.y,
        spawnFx2.position.z + settings.PosAddBackCarrotFx.z);

        spawnFx2.gameObject.SetActive(true);
      }

      // holeSave
      Transform holeSaveParticles = particlesManager.ReturnParticleSys(settings.ParticleHoleSave).transform;
      // Parented to the flag but placed at the level-complete collider, with z shifted by
      // SaveHolePosZ.
      Transform spawnFx3 = UnityEngine.Object.Instantiate(holeSaveParticles, Vector3.zero, holeSaveParticles.rotation);
      spawnFx3.name = "FlagSavePoint";
      spawnFx3.parent = lvl.Flag.transform;
      Vector3 pos = lvl.LvlCompleteColl.position;
      spawnFx3.position = new Vector3(pos.x, pos.y, pos.z + settings.SaveHolePosZ);
      spawnFx3.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates one marker per firework system in ParticlesManager. Indices 0 to 3 have their own
    /// positions, and any higher index reuses the position and name of index 3.
    /// </summary>
    private void SpawnFireWorkPos(Level lvl) {
      if (lvl.Type == Level.LevelTypes.BetweenLevels) return;
      int num = particlesManager.FireWorks.Length;
      lvl.fireWorkPoints = new Transform[num];

      string name = "FireWorkAbouvRabbitClap";
      Vector3 pos = Vector3.zero;
      for (int i = 0; i < num; i++) {
        if (i == 0) {
          Vector3 posClrabbit = lvl.RabbitsBackHol.AnimRabbitClap.transform.position;
          pos = new Vector3(posClrabbit.x, posClrabbit.y + settings.YPointsAboveClapRabbit, posClrabbit.z);
        } else if (i == 1) { // abouv the plate
          name = "FireWorkAbouvRabbitCard";
          Vector3 posBackplate = lvl.RabbitsBackHol.AnimRabbitCard.transform.position;
          pos = new Vector3(posBackplate.x + settings.PosAdd2PlateRabbit.x, posBackplate.y + settings.PosAdd2PlateRabbit.y, posBackplate.z);
        } else if (i == 2) { // abouv the flag
          name = "FireWorkAbouvFlag";
          Vector3 posFlag = lvl.Flag.transform.position;
          pos = new Vector3(posFlag.x + settings.PosAdd2AboveFlag.x, posFlag.y + settings.PosAdd2AboveFlag.y, posFlag.z);
        } else if (i == 3) { // plate back 2
          name = "FireWorkAbouvRabbitCard2";
          Vector3 posBackplate = lvl.RabbitsBackHol.AnimRabbitCard.transform.position;
          pos = new Vector3(posBackplate.x + settings.PosAdd2PlateRabbit2.x,
            posBackplate.y + settings.PosAdd2PlateRabbit2.y, posBackplate.z);
        }
        lvl.fireWorkPoints[i] = SpawnFireWork(lvl, pos, name);
      }
    }

    /// <summary>
    /// Clones the FireWorkPos prefab under the level transform so the marker follows the level when
    /// it is repositioned.
    /// </summary>
    private Transform SpawnFireWork(Level lvl, Vector3 pos, string name) {
      Transform fireWorkPos = UnityEngine.Object.Instantiate(settings.FireWorkPos, pos, settings.FireWorkPos.rotation);
      fireWorkPos.parent = lvl.LevelTrans;
      fireWorkPos.name = name;
      fireWorkPos.gameObject.SetActive(true);
      return fireWorkPos;
    }

    /// <summary>
    /// Between pieces never get firework points, so this does nothing for them.
    /// </summary>
    public void DoFireWorks(Level lvl) {
      if (lvl.fireWorkPoints == null) return;

      asyncProcessor.StartCoroutine(IEDoFireWorks(lvl));
    }

    /// <summary>
    /// The firework systems are shared by all levels. Each one is moved to its point, restarted and
    /// played, with FireWorksStepTime between launches.
    /// </summary>
    private IEnumerator IEDoFireWorks(Level lvl) {
      int fireLen = lvl.fireWorkPoints.Length;
      for (int i = 0; i < fireLen; i++) {

        particlesManager.FireWorks[i].transform.position = 
          lvl.fireWorkPoints[i].position;

        particlesManager.FireWorks[i].Stop();

        particlesManager.FireWorks[i].gameObject.SetActive(true);
        particlesManager.FireWorks[i].Play();
        yield return new WaitForSeconds(settings.FireWorksStepTime);
      }
    }

    /// <summary>
    /// Plays the hole-save effect at the flag bottom of the current piece.
    /// </summary>
    private void CompleteLevel() {
      Vector3 flagButtom = currLvl.FlagButtomRabbitPos;
      particlesManager.PlayParticleSys(settings.ParticleHoleSave).transform.position = 
        new Vector3(flagButtom.x, flagButtom.y, flagButtom.z);
    }

    /// <summary>
    /// Compares the saved theme string with the lowercased Candy enum name. Candy moves each play
    /// level's environment to YValueCandy, and any other theme restores the initial positions.
    /// </summary>
    private void OnThemeChange() {

      if(DataPrefsSaver.instance.CurrentTheme == ThemesController.ThemesType.Candy.ToString().ToLower()) {
        foreach(Level level in playLvls) {
          level.SetPos4Environ(settings.YValueCandy);
        }
        return;
      } 

      foreach (Level level in playLvls) {
        level.SetInitPosEnviron();
      }
    }
    #endregion
    /// <summary>
    /// Scene references set in the inspector: AllLevels is the parent for spawned pieces,
    /// PointToDown is the height limit for between pieces, and the test flag and level drive test
    /// mode.
    /// </summary>
    [Serializable] public class SceneObjSettings {
      [SerializeField] private Transform allLevels;
      [SerializeField] private Transform pointToDown;

      [Space(10f)]
      [SerializeField] private bool isLevelTest;
      [SerializeField] private Transform testLevel;

      public SceneObjSettings() {

      }

      public Transform AllLevels { get { return allLevels; } }
      public Transform PointToDown { get { return pointToDown; } }
      public bool IsLevelTest { get { return isLevelTest; } }
      public Transform TestLevel { get { return testLevel; } }
    }

    [Serializable] public class Settings {
      [Space(5f)]
      [SerializeField] private Transform tutorialLevel;
      /// <summary>
      /// Exposed as UseTutLvlInGame. It decides in FindProperLvl and FindNonActive whether the
      /// tutorial is the only allowed or an excluded play level.
      /// </summary>
      [SerializeField] private bool useInGame;
      [SerializeField] private float coeffHoleUnder;
      [SerializeField] [Tooltip("Add vector to flagSign position in level")]
      private Vector3 flagSignAddPos;
      [Space(10f)]
      [SerializeField] private float distInactive;
      [SerializeField] private float coinsEnableStep;

      [SerializeField] private Vector3 posAddBackCarrotFx;

      [Space(5f)]
      [SerializeField] private ParticlesManager.ParticleType particleCoinBack;
      [SerializeField] private ParticlesManager.ParticleType particleFireWork;

      [Space(5f)]
      [SerializeField] private float saveHoleAddPosZ;
      [SerializeField] private ParticlesManager.ParticleType particleHoleSave;

      [Space(5f)]
      [SerializeField] private ParticlesManager.ParticleType particleCarrotBack;

      [Header("FireWorks settings")]
      [Space(5f)]
      [SerializeField] private float fireWorksStepTime;
      [SerializeField] private Transform fireWorkPos;

      [Tooltip("Y Point above clap rabbti for FireWork particleSystem")]
      [SerializeField] private float yPointsAboveClapRabbit;
      [SerializeField] private Vector2 posAdd2PlateRabbit;
      [SerializeField] private Vector2 posAdd2AboveFlag;
      [SerializeField] private Vector2 posAdd2PlateRabbit2;

      [Space(5f)]
      [SerializeField] private float yValueCandy;

      [Space(10f)]
      [Range(1, 100)] [SerializeField] int carrotChance = 30;
      [SerializeField] private int minCarrotChance = 1;
      [SerializeField] private int maxCarrotChance = 100;

      public Settings() { }
      public Transform TutorialLevel { get { return tutorialLevel; } }
      public bool UseTutLvlInGame { get { return useInGame; } }
      public float SaveHolePosZ { get { return saveHoleAddPosZ; } }
      public float CoeffHoleUnder { get { return coeffHoleUnder; } }
      public Vector3 FlagSignAddPos { get { return flagSignAddPos; } }
      public Vector3 PosAddBackCarrotFx { get { return posAddBackCarrotFx; } }
      public float DistInactive { get { return distInactive; } }
      public float CoinsEnableStep { get { return coinsEnableStep; } }
      public int CarrotChance { get { return carrotChance; } }
      public int MinCarrotChance { get { return minCarrotChance; } }
      public int MaxCarrotChance { get { return maxCarrotChance; } }

      public ParticlesManager.ParticleType ParticleCoinBack { get { return particleCoinBack; } }
      public ParticlesManager.ParticleType ParticleFireWork { get { return particleFireWork; } }
      public ParticlesManager.ParticleType ParticleHoleSave { get { return particleHoleSave; } }
      public ParticlesManager.ParticleType ParticleCarrotBack { get { return particleCarrotBack; } }

      public Transform FireWorkPos { get { return fireWorkPos; } }
      public float FireWorksStepTime { get { return fireWorksStepTime; } }
      public float YPointsAboveClapRabbit { get { return yPointsAboveClapRabbit; } }
      public Vector2 PosAdd2PlateRabbit { get { return posAdd2PlateRabbit; } }
      public Vector2 PosAdd2AboveFlag { get { return posAdd2AboveFlag; } }
      public Vector2 PosAdd2PlateRabbit2 { get { return posAdd2PlateRabbit2; } }
      public float YValueCandy { get { return yValueCandy; } }

      public void SetCarrotChance(int chance) { carrotChance = chance; }
    }
  }
}
