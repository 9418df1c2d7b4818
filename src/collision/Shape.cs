/*
 * Int codes for transform kinds and shape types, plus the interface each collision shape
 * implements to give its scale, type code and a transform to get or set. getTransform takes an int
 * kind and a Transform argument. The ShapeTrans values skip 3, so those codes are not contiguous.
 */
using drawLib;
using wrap;
using wl3d;

namespace collision
{
	public static class ShapeTrans
	{
		public const int TRANS_SHAPE_WORLD = 1;
		public const int TRANS_SHAPE_WORLD_NOSCALE = 2;
		public const int TRANS_BV_SHAPE = 4;
		public const int TRANS_BV_WORLD = 5;
		public const int TRANS_BV_WORLD_NOSCALE = 6;
	}
	
	public static class ShapeType
	{
		public const int TYPE_POINT = 1;
		public const int TYPE_LINE = 2;
		public const int TYPE_RAY = 3;
		public const int TYPE_TRIANGLE = 4;
		public const int TYPE_PLANE = 5;
		public const int TYPE_SPHERE = 6;
		public const int TYPE_BOX = 7;
		public const int TYPE_CYLINDER = 8;
		public const int TYPE_CAPSULE = 9;
		public const int TYPE_AAB_BOX = 10;
		public const int TYPE_AAB_CYLINDER = 11;
		public const int TYPE_AAB_CAPSULE = 12;
	}
	
	public interface Shape 
	{
		float getScale();
		int getShapeType();
		Transform getTransform(int transType, Transform trans);
		void setTransform(Transform trans);
	}
}
