/*
 * Pairs a required CircleCollider2D with an Enemy or Player mask value.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class Attack : MonoBehaviour {
	public Mask mask;

	public CircleCollider2D collider;

	[Serializable]
	public enum Mask {
		Enemy,
		Player
	}

	void Awake() {
		// RequireComponent ensures this lookup finds a collider on the same object.
		collider = GetComponent<CircleCollider2D>();
	}
}
