// Stand-in for the Unity engine, written for this project: what a coroutine may yield.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
