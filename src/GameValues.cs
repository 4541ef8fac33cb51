using System;
using UnityEngine;

/// <summary>
/// The game's tuning values in one asset (Resources/GameValues), read through
/// Game.instance.staticGameData.values.
/// </summary>
public class GameValues : ScriptableObject
{
	/// <summary>
	/// The world camera's set-up for one device size.
	/// </summary>
	[Serializable]
	public class CameraConfig
	{
		/// <summary>
		/// Euler angles in degrees.
		/// </summary>
		public Vector3 rotation;
		public float fieldOfView;
		/// <summary>
		/// ProCamera2D's overall offset.
		/// </summary>
		public Vector2 offset;
		public float uiScale = 1f;
	}

	[Serializable]
	public class PlayerStats
	{
		public float moveSpeed;
		public float flyingMoveSpeed;
		public int levelCap;
		/// <summary>
		/// Level 1 values; each grows by its multiplier per level (Formula.GetStatValue).
		/// </summary>
		public int baseHealth;
		public int baseAttack;
		public int baseMagic;
		public float healthMultiplierPerLevel;
		public float attackMultiplierPerLevel;
		public float magicMultiplierPerLevel;
		/// <summary>
		/// Mana is baseMana plus one every levelToMana levels, up to maxMana.
		/// </summary>
		public int baseMana;
		public int levelToMana;
		public int maxMana;
		/// <summary>
		/// Growth per equipment level of an equipment's stats.
		/// </summary>
		public float equipmentStatMultiplier;
	}

	/// <summary>
	/// Timings of the panel system's panels, in seconds.
	/// </summary>
	[Serializable]
	public class PanelSystemConfig
	{
		public float messagePanelShowTime;
		public float messagePanelHideTime;
		public float messagePanelDisplayTime;
		public float dialogPanelShowTime;
		public float dialogPanelHideTime;
		public float dialogBeepInterval;
		public float dialogCharsPerBeep;
	}

	[Serializable]
	public class Typography
	{
		public Color brownTextColor;
		public Color lightBrownTextColor;
		public Color mediumGreenTextColor;
		public Color redTextColor;
		public Color goldTextColor;
	}

	[Serializable]
	public class Tints
	{
		public Color buttonHighlightTint;
		/// <summary>
		/// The colour BodyTint pulses toward for TintType.LowHealth.
		/// </summary>
		public Color lowHealthTint;
	}

	[Serializable]
	public class Materials
	{
		public Material enemyBodySpriteMaterial;
	}

	[Serializable]
	public class Colors
	{
		public Color normalLineColor;
		public Color blockedLineColor;
		public Color targetingLineColor;
		public Color blockedTargetingLineColor;
	}

	[Serializable]
	public class DyingAnim
	{
		/// <summary>
		/// Fraction of max health below which the low-health tint pulses.
		/// </summary>
		public float dyingThreshold;
		public float pulseDuration;
	}

	[Serializable]
	public class OnHitAnim
	{
		/// <summary>
		/// Seconds before another hit may play the hit animation.
		/// </summary>
		public float interval;
	}

	[Serializable]
	public class Visuals
	{
		public DyingAnim playDyingAnim;
		public OnHitAnim playerOnHitAnim;
		/// <summary>
		/// The move marker pops from this scale up to moveMarkerScaleTo, then settles at 1.
		/// </summary>
		public float moveMarkerScaleFrom;
		public float moveMarkerScaleTo;
	}

	[Serializable]
	public class MewGameConfig
	{
		public int numberOfLives;
	}

	/// <summary>
	/// Force the small or the large device camera whatever the screen; small wins if both are set.
	/// </summary>
	public bool cameraForceSmallDevice;
	public bool cameraForceLargeDevice;
	public CameraConfig smallMobileCamera;
	public CameraConfig largeMobileCamera;

	public PlayerStats playerStats;
	public PanelSystemConfig panelSystem;
	public Typography typography;
	public Tints tints;
	public Materials materials;
	public Colors colors;
	public Visuals visuals;
	public MewGameConfig mewGameConfig;
}
