namespace misaRex
{
	/// <summary>
	/// Holds no members, so instances carry no data.
	/// </summary>
	public class AreaWarpData
	{
	}
}
