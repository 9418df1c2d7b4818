// Stand-in for the Unity engine, written for this project: mesh data (only its identity is used).
namespace UnityEngine
{
	public class Mesh : Object
	{
	}
}
