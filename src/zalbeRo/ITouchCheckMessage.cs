/*
 * Single-method interface whose touchCheck returns a bool result.
 */
namespace zalbeRo
{
	public interface ITouchCheckMessage
	{
		bool touchCheck();
	}
}
