/*
 * Pools particle-system instances per prefab and replays them as one-shot bursts, created on
 * demand through the static Instance. Burst takes a pooled or new instance, positions and restarts
 * it, then leaves it inactive in Pending. Over the next two LateUpdate calls it moves from Pending
 * to PendingStageTwo to InUse, and it is only re-activated when it reaches InUse. Roughly every
 * 0.3 seconds, InUse systems whose playback time has reached their duration are deactivated and
 * returned to Available for reuse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class ParticleBurstManager : MonoBehaviour {
	/// <summary>
	/// Holds one prefab's instances, each moving Available, Pending, PendingStageTwo, InUse, and
	/// back to Available.
	/// </summary>
	private class FamilyData {
		public LinkedList<ParticleSystem> Available = new LinkedList<ParticleSystem>();
		public LinkedList<ParticleSystem> InUse = new LinkedList<ParticleSystem>();
		public LinkedList<ParticleSystem> Pending = new LinkedList<ParticleSystem>();
		public LinkedList<ParticleSystem> PendingStageTwo = new LinkedList<ParticleSystem>();
	}
	
	/// <summary>
	/// Accumulates frame time so the recycling scan runs once after more than 0.3 seconds have
	/// passed, not every frame.
	/// </summary>
	private float _recycleTimer;
	private static ParticleBurstManager _instance;
	
	/// <summary>
	/// Keyed by the prefab reference, so instances are never shared between different prefabs.
	/// </summary>
	private Dictionary<ParticleSystem, FamilyData> _particleFamilies = new Dictionary<ParticleSystem, FamilyData>();
	
	private void LateUpdate() {
		_recycleTimer += Time.deltaTime;
		if(_recycleTimer > 0.3f) {
			_recycleTimer = 0.0f;
			foreach(var kvp in _particleFamilies) {
				MakeActiveSystemsAvailable(kvp.Key);
			}
		}
		
		// Stage two is drained before Pending is moved, so a system burst in frame N is
		// re-activated only in frame N+1's LateUpdate.
		foreach(var kvp in _particleFamilies) {
			var family = kvp.Value;
			while(family.PendingStageTwo.First != null) {
				var system = family.PendingStageTwo.First.Value;
				system.gameObject.SetActive(true);
				
				family.InUse.AddFirst(system);
				family.PendingStageTwo.RemoveFirst();
			}
			
			while(family.Pending.First != null) {
				family.PendingStageTwo.AddFirst(family.Pending.First.Value);
				family.Pending.RemoveFirst();
			}
		}
	}
	
	public void Preload(ParticleSystem pPrefab, int pCount) {
		if(pPrefab == null) {
			throw new ArgumentNullException("pPrefab");
		}
		
		var data = GetFamilyData(pPrefab);
		// For example, pCount 5 with 2 available, 1 in use and 0 pending creates 2 instances; a
		// zero or negative result creates none and never destroys any.
		int necessaryNewInstances = pCount - data.Available.Count - data.InUse.Count - data.Pending.Count;
		for(int i = 0; i < necessaryNewInstances; i++) {
			var instance = (Instantiate(pPrefab) as ParticleSystem);
			instance.transform.parent = transform;
			data.Available.AddFirst(instance);
		}
	}
	
	public void Burst(ParticleSystem pPrefab, Vector3 pPosition) {
		if(pPrefab == null) {
			throw new ArgumentNullException("pPrefab");
		}
		
		var instance = GetParticleSystemInstance(pPrefab);
		instance.transform.position = pPosition;
		instance.time = 0;
		instance.Clear();
		instance.Play(true);
		// Deactivated straight after Play; LateUpdate re-activates it once it reaches InUse.
		instance.gameObject.SetActive(false);
	}
	
	public static ParticleBurstManager Instance {
		get {
			if(_instance == null) {
				// Created lazily on first access and kept across scene loads by DontDestroyOnLoad.
				_instance = new GameObject("Particle Burst Manager").AddComponent<ParticleBurstManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
	
	private FamilyData GetFamilyData(ParticleSystem pPrefab) {
		FamilyData data;
		if(!_particleFamilies.TryGetValue(pPrefab, out data)) {
			data = new FamilyData();
			_particleFamilies.Add(pPrefab, data);
		}
		return data;
	}
	
	private ParticleSystem GetParticleSystemInstance(ParticleSystem pPrefab) {
		FamilyData data = GetFamilyData(pPrefab);
		
		ParticleSystem instance;
		if(data.Available.Count > 0) {
			instance = data.Available.First.Value;
			data.Available.RemoveFirst();
		} else {
			instance = (Instantiate(pPrefab) as ParticleSystem);
			instance.transform.parent = transform;
		}
		
		data.Pending.AddFirst(instance);
		instance.gameObject.SetActive(true);
		return instance;
	}
	
	private void MakeActiveSystemsAvailable(ParticleSystem pPrefab) {
		FamilyData data = GetFamilyData(pPrefab);
		
		LinkedListNode<ParticleSystem> systemNode = data.InUse.First;
		while(systemNode != null) {
			var system = systemNode.Value;
			if(system.time >= system.duration) {
				system.gameObject.SetActive(false);
				data.Available.AddFirst(system);
				
				// Next is read before Remove because removing a node detaches it from the list.
				var removedNode = systemNode;
				systemNode = systemNode.Next;
				data.InUse.Remove(removedNode);
			} else {
				systemNode = systemNode.Next;
			}
		}
	}
}
