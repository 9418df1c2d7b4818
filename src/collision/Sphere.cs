/*
 * Holds a sphere as a centre point and a radius.
 */
using wl3d;

namespace collision
{
	// 球 (ShapeType.TYPE_SPHERE)。CollisionObserver.onHit の引数として型のみ使われる
	public class Sphere
	{
		public Vector3D center = new Vector3D();
		public float radius;
	}
}
