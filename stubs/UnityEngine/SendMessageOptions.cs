// Stand-in for the Unity engine, written for this project: whether SendMessage requires a receiver.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
