/*
 * Declares a resource lifecycle of initialize, cleanup and exit, and a 3D renderer contract. The
 * renderer sets up against a Graphics, works between begin and end calls, and takes a view matrix,
 * fog, perspective, clipper and a 3D clip rectangle.
 */
using drawLib;
using wl3d;

namespace elriRix
{
	public interface IEKO3DResource
	{
		bool initialize();
		bool cleanup();
		bool exit();
	}
	public interface IElriRix
	{
		//initialize/cleanup
		bool initialize(Graphics g);
		bool changeDisplayStyle(Graphics g);
		bool cleanup();

		//drawing 3d object
		void end();
		ViewVolume getViewVolume();

		//begin
		bool begin();
		void setView(Matrix m);

		//fog
		void enableFog(bool b);
		void setFog(int fogLinear, int i, int j, int k, int l);

		//perspective
		void setPerspective(int i, int j, int k);

		//clipper
		void setClipper(int i, int j, int k, int l);

		//clipping for 3d
		void setClipRectFor3D(int x, int y, int width, int height);
	}
}
