// Stand-in for the Unity engine's 2D physics: circle colliders, bodies pushed by force without
// gravity, contacts between solid circles and triggers. Colliders of one hierarchy never meet.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public class Rigidbody2D : Component {
		internal Vector3 velocity;
		/// A force along the body's own axes, on a body of mass 1, for one physics step.
		public void AddRelativeForce(Vector2 force) => velocity += transform.rotation * force * Time.deltaTime;
	}

	public class Collision2D {
		readonly Collider2D other;
		internal Collision2D(Collider2D other) => this.other = other;
		public GameObject gameObject => other.gameObject;
		public Transform transform => other.transform;
	}

	static class Physics2D {
		/// Pairs (told, other) that touched at the last step.
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static Transform Root(Component c) {
			var t = c.transform;
			while (t.parent is not null) t = t.parent;
			return t;
		}

		internal static void Step(List<GameObject> live) {
			foreach (var body in live.SelectMany(g => g.comps.OfType<Rigidbody2D>()))
				body.transform.position += body.velocity * Time.deltaTime;
			var circles = live.SelectMany(g => g.comps.OfType<CircleCollider2D>()).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < circles.Count; i++)
				for (int j = i + 1; j < circles.Count; j++) {
					CircleCollider2D a = circles[i], b = circles[j];
					if (a.Gone || b.Gone || Root(a) == Root(b)) continue;
					bool meet = Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
					if (!a.isTrigger && !b.isTrigger) {
						if (meet && now.Add((a, b)) && !touching.Contains((a, b))) {
							Engine.SendTo(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
							Engine.SendTo(b.gameObject, "OnCollisionEnter2D", new Collision2D(a));
						}
						continue;
					}
					foreach (var (trigger, other) in new[] { (a, b), (b, a) })
						if (!trigger.isTrigger) continue;
						else if (meet && now.Add((trigger, other))) Engine.SendTo(trigger.gameObject, "OnTriggerStay2D", other);
						else if (!meet && touching.Contains((trigger, other))) Engine.SendTo(trigger.gameObject, "OnTriggerExit2D", other);
				}
			touching = now;
		}
	}
}
