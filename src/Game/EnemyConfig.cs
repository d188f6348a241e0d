/*
 * Serializable set of per-enemy settings: enemy type, damage immunity, which worker type may
 * target it, base health, targeting price, threat and vision spheres, a special-requirement
 * sprite, spawn and death animation events, and sounds.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	[Serializable]
	public class EnemyConfig
	{
		public EnemyType Type;
		public bool IsImmuneToDamage;
		
		/// <summary>
		/// TigerBoss overwrites this at runtime with E_TIME.
		/// </summary>
		public E_PEOPLE_TYPE CanBeTargetedBy;
		public float BaseHp;
		public ResourceList SetTargetPrice;
		public SphereCollider ThreatZoneCollider;
		public SphereCollider VisionZoneCollider;
		public Sprite SpecialRequirementsSprite;
		/// <summary>
		/// The events are created inline so code can add listeners to them directly.
		/// </summary>
		public UnityEvent OnSpawnAnimationStarted = new UnityEvent();
		public UnityEvent OnSpawnAnimationFinished = new UnityEvent();
		public UnityEvent OnDeathAnimationStarted = new UnityEvent();
		public UnityEvent OnDeathAnimationFinished = new UnityEvent();
		public AudioClip SummonSound;
		public AudioClip DefeatSound;
	}
}
