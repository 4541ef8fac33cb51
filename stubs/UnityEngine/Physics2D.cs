// Stand-in for UnityEngine.Physics2D (engine): queries over circle colliders by distance, no dynamics.
// A collider counts while it is enabled on an active object. Its circle is centred on its transform's world point of
// offset, with radius * the larger of its |world x/y scale|. Two colliders touch when their circles meet and their
// layers are not set to ignore each other (IgnoreLayerCollision). Query results are ordered nearest first.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Physics2D
	{
		static readonly int[] s_IgnoredLayers = new int[32];

		static Physics2D()
		{
			Host.Resetting += () => Array.Clear(s_IgnoredLayers, 0, s_IgnoredLayers.Length);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore)
			{
				s_IgnoredLayers[layer1] |= 1 << layer2;
				s_IgnoredLayers[layer2] |= 1 << layer1;
			}
			else
			{
				s_IgnoredLayers[layer1] &= ~(1 << layer2);
				s_IgnoredLayers[layer2] &= ~(1 << layer1);
			}
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
		{
			var hits = new List<(float, Collider2D)>();
			foreach (var c in Collider2D.Live())
			{
				float d = Vector2.Distance(point, c.worldCenter);
				if (InMask(c, layerMask) && d <= radius + c.worldRadius)
					hits.Add((d, c));
			}
			hits.Sort((a, b) => a.Item1.CompareTo(b.Item1));
			int n = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++)
				results[i] = hits[i].Item2;
			return n;
		}

		// Sweeps the circle from origin along direction for distance; a collider it already overlaps is hit at 0.
		public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Collider2D.Live())
			{
				if (!InMask(c, layerMask))
					continue;
				var center = c.worldCenter;
				float reach = radius + c.worldRadius;
				var m = origin - center;
				float t;
				if (m.magnitude <= reach)
					t = 0f;
				else
				{
					float b = Vector2.Dot(m, dir), disc = b * b - (m.sqrMagnitude - reach * reach);
					if (dir == Vector2.zero || disc < 0f)
						continue;
					t = -b - (float)Math.Sqrt(disc);
					if (t < 0f || t > distance)
						continue;
				}
				var centroid = origin + dir * t;
				hits.Add(new RaycastHit2D(centroid, t));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int n = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++)
				results[i] = hits[i];
			return n;
		}

		// The contacts of collider with every collider touching it; each normal points from the other collider to this one.
		public static int GetContacts(Collider2D collider, ContactPoint2D[] contacts)
		{
			int n = 0;
			foreach (var other in Collider2D.Live())
			{
				if (n == contacts.Length)
					break;
				if (!Touching(collider, other))
					continue;
				var normal = (collider.worldCenter - other.worldCenter).normalized;
				contacts[n++] = new ContactPoint2D(normal);
			}
			return n;
		}

		internal static bool Touching(Collider2D a, Collider2D b)
		{
			if (a == b || !a.counts || !b.counts)
				return false;
			int layerA = a.gameObject.layer, layerB = b.gameObject.layer;
			if ((s_IgnoredLayers[layerA] & (1 << layerB)) != 0)
				return false;
			return Vector2.Distance(a.worldCenter, b.worldCenter) <= a.worldRadius + b.worldRadius;
		}

		static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }
	}

	public struct RaycastHit2D
	{
		readonly Vector2 m_Centroid;
		readonly float m_Distance;

		internal RaycastHit2D(Vector2 centroid, float distance)
		{
			m_Centroid = centroid;
			m_Distance = distance;
		}

		public Vector2 centroid { get { return m_Centroid; } }
		public float distance { get { return m_Distance; } }
	}

	public struct ContactPoint2D
	{
		readonly Vector2 m_Normal;

		internal ContactPoint2D(Vector2 normal) { m_Normal = normal; }

		public Vector2 normal { get { return m_Normal; } }
	}

	public class Collision2D
	{
		internal Collider2D m_OtherCollider;
		internal Vector2 m_RelativeVelocity;

		public Collider2D otherCollider { get { return m_OtherCollider; } }
		public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
	}
}
