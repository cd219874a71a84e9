/*
 * Instantiates one inactive copy of each configured particle prefab under a new "ParticlesParent"
 * object when initialized. It then serves the copies by enum value: playing reactivates and
 * restarts a copy, and stopping stops and deactivates it. Fireworks are an array of copies
 * reachable only through the FireWorks property. The game-restart event deactivates the spawned
 * effects except the snow loop, which is hidden in Dispose. The copies stay null until Initialize
 * has run.
 */
using UnityEngine;
using Zenject;
using System;

namespace SolraVio {
	public class ParticlesManager : IInitializable, IDisposable
	{
		/// <summary>
		/// fireWork1 has no case in ReturnParticleSys, so playing or stopping it returns null.
		/// </summary>
		public enum ParticleType
		{
			uiLight3,
			uiPress1,
			pickItem2,
			savePoint1,
			fireWork1,
			snowLoop,
			backCarrot
		}

		[Serializable]
		public class Settings
		{
			[SerializeField] private ParticleSystem uiLight3;
			public ParticleSystem UILight3{get{return uiLight3;}}
			[SerializeField] private ParticleSystem uiPress1;
			public ParticleSystem UIPress1{get{return uiPress1;}}
			[SerializeField] private ParticleSystem pickItem2;
			public ParticleSystem PickItem2{get{return pickItem2;}}
			[SerializeField] private ParticleSystem savePoint1;
			public ParticleSystem SavePoint1{get{return savePoint1;}}
			[SerializeField] private ParticleSystem snowLoop;
			public ParticleSystem SnowLoop{get{return snowLoop;}}
			[SerializeField] private ParticleSystem backCarrot;
			public ParticleSystem BackCarrot{get{return backCarrot;}}
			[Space(5)][SerializeField] private ParticleSystem[] fireWorks;
			public ParticleSystem[] FireWorks{get{return fireWorks;}}
		}

		/// <summary>
		/// Created in Initialize as the common parent of every spawned copy.
		/// </summary>
		private Transform partParent;
		private ParticleSystem uiLight3;
		private ParticleSystem uiPress1;
		private ParticleSystem pickItem2;
		private ParticleSystem savePoint1;
		private ParticleSystem[] fireWorks;
		private ParticleSystem snowLoop;
		private ParticleSystem backCarrot;

		/// <summary>
		/// Taken from the settings array length; an empty array produces no firework copies.
		/// </summary>
		private int lenFireworks;
		private readonly Settings settings;
		private readonly AsyncProcessor asyncProc;

		public ParticleSystem SnowLoop
		{
			get{return snowLoop;}
		}

		public ParticleSystem[] FireWorks
		{
			get{return fireWorks;}
		}

		public ParticlesManager(Settings settings, AsyncProcessor asyncProc)
		{
			this.settings = settings;
			this.asyncProc = asyncProc;
		}

		public void Initialize()
		{
			// Create Empty
			partParent = new GameObject("ParticlesParent").transform;
			uiLight3 = Spawn(settings.UILight3);
			uiPress1 = Spawn(settings.UIPress1);
			backCarrot = Spawn(settings.BackCarrot);
			pickItem2 = Spawn(settings.PickItem2);
			savePoint1 = Spawn(settings.SavePoint1);
			// Every copy must exist before the restart handler is attached, since DisableFX
			// touches each one without null checks.
			lenFireworks = settings.FireWorks.Length;
			fireWorks = new ParticleSystem[lenFireworks];
			for (int i = 0; i < lenFireworks; i++)
			{
				fireWorks[i] = Spawn(settings.FireWorks[i]);
			}
			snowLoop = Spawn(settings.SnowLoop);

			GameEvent.OnRestartGame	+= DisableFX;
		}

		public void Dispose()
		{
			GameEvent.OnRestartGame	-= DisableFX;
			snowLoop.gameObject.SetActive(false);
		}

		/// <summary>
		/// Return ParticleSystem
		/// </summary>
		public ParticleSystem ReturnParticleSys(ParticleType type)
		{
			// Any value without a case, here only fireWork1, falls through to the null return.
			switch (type)
			{
				case ParticleType.uiLight3:
					return uiLight3;
				case ParticleType.uiPress1:
					return uiPress1;
				case ParticleType.pickItem2:
					return pickItem2;
				case ParticleType.savePoint1:
					return savePoint1;
				case ParticleType.snowLoop:
					return snowLoop;
				case ParticleType.backCarrot:
					return backCarrot;
			}
			return null;
		}

		/// <summary>
		/// Play ParticleSystem
		/// </summary>
		public ParticleSystem PlayParticleSys(ParticleType type)
		{
			ParticleSystem curParticleSys = ReturnParticleSys(type);
			// A null result is passed on without touching any object, so callers have to check it.
			if (curParticleSys == null) 
			{
				return null;
			}
			// Stopping before activating and playing restarts an effect that is already running
			// from its beginning.
			curParticleSys.Stop();
			curParticleSys.gameObject.SetActive(true);
			curParticleSys.Play();
			return curParticleSys;
		}

		/// <summary>
		/// Stop ParticleSystem
		/// </summary>
		public ParticleSystem StopParticleSys(ParticleType type)
		{
			ParticleSystem curParticleSys = ReturnParticleSys(type);
			if (curParticleSys == null)
			{
				return null;
			}
			curParticleSys.Stop();
			// Deactivation also hides any particles still alive, unlike Stop alone.
			curParticleSys.gameObject.SetActive(false);
			return curParticleSys;
		}

		/// <summary>
		/// Spawn
		/// </summary>
		private ParticleSystem Spawn(ParticleSystem partSys)
		{
			Transform tr0 = partSys.transform;
			// The copy is placed at the world origin with the prefab's rotation. Assigning parent
			// keeps that world position.
			Transform tr = GameObject.Instantiate(tr0, Vector3.zero, tr0.rotation);
			tr.parent = partParent;
			// Starts inactive, so nothing plays until PlayParticleSys activates it.
			tr.gameObject.SetActive(false);
			return tr.GetComponent<ParticleSystem>();
		}

		/// <summary>
		/// Disable all FX
		/// </summary>
		private void DisableFX()
		{
			// The snow loop is not included here; it is only deactivated in Dispose.
			uiLight3.gameObject.SetActive(false);
			uiPress1.gameObject.SetActive(false);
			pickItem2.gameObject.SetActive(false);
			savePoint1.gameObject.SetActive(false);
			foreach (ParticleSystem item in fireWorks)
			{
				item.gameObject.SetActive(false);
			}
			backCarrot.gameObject.SetActive(false);
		}

	}
}
