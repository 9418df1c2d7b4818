/*
 * Empty class; it declares a type name with no fields or methods.
 */
namespace misaRex
{
	public class CHateLine
	{
	}
}
