/*
 * Wraps a Unity Texture; width and height read as 0 when no texture was given, so callers need no
 * null check.
 */
using UnityEngine;

namespace wrap
{
	// 画像。中身は Unity のテクスチャ
	public class Image
	{
		private Texture m_texture;

		public Image(Texture texture) {
			m_texture = texture;
		}

		public Texture texture {
			get { return m_texture; }
		}

		public int getWidth() {
			return (m_texture == null) ? 0 : m_texture.width;
		}

		public int getHeight() {
			return (m_texture == null) ? 0 : m_texture.height;
		}
	}
}
