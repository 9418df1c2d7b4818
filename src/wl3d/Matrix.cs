/*
 * A 4x4 transform kept as 16 floats, starting as identity. Rotation and translation write separate
 * elements, so they can be set in either order; copyFrom copies all 16 values.
 */
using System;

namespace wl3d
{
	// 4x4 行列 (行優先、列ベクトルに掛ける: 平行移動は m[3], m[7], m[11])
	public class Matrix
	{
		public float[] m = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

		public void setIdentity() {
			for (int i = 0; i < 16; i++) {
				// i % 5 == 0 hits 0, 5, 10 and 15, the diagonal.
				m[i] = (i % 5 == 0) ? 1f : 0f;
			}
		}

		// 回転部分を Z, X, Y の順の回転 (度) にする (Ry * Rx * Rz)。平行移動はそのまま
		public void setRotationZXY(float rx, float ry, float rz) {
			double x = rx * Math.PI / 180, y = ry * Math.PI / 180, z = rz * Math.PI / 180;
			float cx = (float)Math.Cos(x), sx = (float)Math.Sin(x), cy = (float)Math.Cos(y), sy = (float)Math.Sin(y), cz = (float)Math.Cos(z), sz = (float)Math.Sin(z);
			// Example: rz = 90 with rx = ry = 0 gives m[0] = 0, m[1] = -1, m[4] = 1, m[5] = 0.
			m[0] = cy * cz + sy * sx * sz; m[1] = -cy * sz + sy * sx * cz; m[2] = sy * cx;
			m[4] = cx * sz; m[5] = cx * cz; m[6] = -sx;
			m[8] = -sy * cz + cy * sx * sz; m[9] = sy * sz + cy * sx * cz; m[10] = cy * cx;
		}

		public void setTranslation(float x, float y, float z) {
			m[3] = x;
			m[7] = y;
			m[11] = z;
		}

		public void copyFrom(Matrix src) {
			Array.Copy(src.m, m, 16);
		}
	}
}
