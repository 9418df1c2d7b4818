/*
 * Int rotation codes for bounding volumes, and a Shape extension that adds a center, read with a
 * bool flag, and a settable rotation code.
 */
using wl3d;

namespace collision
{
	public static class BoundingVolumeRotate
	{
		public const int ROTATE_NONE = 0;
		public const int ROTATE_X = 1;
		public const int ROTATE_Y = 2;
		public const int ROTATE_Z = 3;
		public const int ROTATE_XZ = 4;
		public const int ROTATE_YX = 5;
	}

	public interface BoundingVolume:Shape
	{
		Vector3D getCenter(bool isTrans); 
		void setCenter(Vector3D center);
		int getRotate();
		void setRotate(int rotate);
	}
}
