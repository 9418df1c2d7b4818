// Stand-in for the Unity engine, written for this project: a shader, known by name.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
