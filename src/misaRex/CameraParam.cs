/*
 * Declares CameraParam as an empty public class with no members.
 */
namespace misaRex
{
	public class CameraParam
	{
	}
}
