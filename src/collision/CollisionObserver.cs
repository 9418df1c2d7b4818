/*
 * Receives hits between two shapes, or between a shape and a sphere.
 */
using wl3d;

namespace collision
{
	public interface CollisionObserver
	{
		void onHit(Shape shape0, Shape shape1, bool isInvolved, Vector3D point);
		void onHit(Shape shape, Sphere sphere, float contactPos, Vector3D normal, float distance);
	}

}
