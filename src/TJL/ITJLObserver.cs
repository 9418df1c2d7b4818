/*
 * Callback interface that receives an int error state and returns a bool.
 */
namespace TJL
{
	public interface ITJLObserver
	{
		//error
		bool TJLStateError(int state);
	}
}
