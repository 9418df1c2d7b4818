/*
 * Declares an empty class that holds no fields or behavior.
 */
namespace misaRex
{
	public class PhoneInfo
	{
	}
}
