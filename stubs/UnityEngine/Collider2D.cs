// Stand-in for UnityEngine.Collider2D, CircleCollider2D and Rigidbody2D (engine): circles for the Physics2D stand-in; no dynamics.
// A Rigidbody2D's position is its transform's (x, y); setting it or MovePosition moves the transform at once.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		static readonly List<Collider2D> s_All = new List<Collider2D>();

		[SerializeField] Vector2 m_Offset;

		public Collider2D() { s_All.Add(this); }

		public bool IsTouching(Collider2D collider) { return Physics2D.Touching(this, collider); }

		/// <summary>
		/// Unity gives layerMask a default of all layers, so IsTouchingLayers() can be called with
		/// no argument there; in this stub the mask must always be passed.
		/// </summary>
		public bool IsTouchingLayers(int layerMask)
		{
			foreach (var other in Live())
				if ((layerMask & (1 << other.gameObject.layer)) != 0 && Physics2D.Touching(this, other))
					return true;
			return false;
		}

		internal Vector2 worldCenter { get { return transform.TransformPoint(m_Offset); } }

		internal virtual float worldRadius { get { return 0f; } }

		internal bool counts { get { return this != null && isActiveAndEnabled; } }

		// The colliders in play; destroyed ones are dropped.
		internal static List<Collider2D> Live()
		{
			s_All.RemoveAll(c => c == null);
			return s_All.FindAll(c => c.counts);
		}

		internal float MaxScale()
		{
			var scale = transform.lossyScale;
			return Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
		}
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override float worldRadius { get { return m_Radius * MaxScale(); } }
	}

	public enum RigidbodySleepMode2D
	{
		NeverSleep = 0,
		StartAwake = 1,
	}

	public enum CollisionDetectionMode2D
	{
		Continuous = 1,
	}

	public class Rigidbody2D : Component
	{
		[SerializeField] RigidbodySleepMode2D m_SleepMode = RigidbodySleepMode2D.StartAwake;
		/// <summary>
		/// The default 0 is Unity's Discrete mode, which this enum leaves unnamed, as it names only
		/// Continuous.
		/// </summary>
		[SerializeField] CollisionDetectionMode2D m_CollisionDetection;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void MovePosition(Vector2 position) { this.position = position; }

		public RigidbodySleepMode2D sleepMode { get { return m_SleepMode; } set { m_SleepMode = value; } }

		public CollisionDetectionMode2D collisionDetectionMode { get { return m_CollisionDetection; } set { m_CollisionDetection = value; } }
	}
}
