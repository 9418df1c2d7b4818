// Stand-in for the Unity engine, written for this project: a coroutine resumes at the end of the current frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
