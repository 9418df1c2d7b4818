/*
 * Contract for a 3D stage map built from downloaded map and minimap resources under a progress
 * observer. It advances by milliseconds and draws the background and the scene. It draws 2D map
 * and hex overlays into a Graphics and picks with a line or a sphere through result vectors. It
 * also reports the fog color, minimap image and creation error count, and sets the camera far
 * clip.
 */
using drawLib;
using observer;
using wl3d;

namespace elriRix
{
	public interface IEKO3DStageMap
	{
		//initialize/destroy
		int initialize(Graphics g, miveVan.IDownloadResource data, miveVan.IDownloadResource minimap, bool createSky, IProgressObserver obs);

		void destroy();

		//cleanup
		bool cleanup();

		//proceed
		bool proceed(int msecTime);

		//draw
		bool drawBG();
		bool isDrawBG();
		bool draw();

		//map region
		int getMapPointer(float x, float z);
		void drawMap(Graphics g, Vector3D pos, int mapX, int mapY, int mapRange, int mapChipSize);

		//Hex
		void drawMapHex(Graphics g, Vector3D pos, wrap.Vector vec, int colorOfRGB, int mapX, int mapY, int mapRange, int mapChipSize);

		//picking
		bool getCrossPoint(Vector3D start, Vector3D end, Vector3D result, Vector3D dirResult);
		bool getCrossPointSphere(Vector3D center, float radius, Vector3D result, Vector3D dirResult);


		//minimapRes
		ImageHolder getMinimapRes();

		//error
		int getCreateErrorCount();

		int getFogColor();

		//camera
		void setCameraFarClip();
	}
}
