/*
 * Two return-key choices with fixed values: None is 0 and Next is 1.
 */
namespace Garsania.CustomViews
{
	public enum ReturnButtonType
	{
		None = 0,
		Next = 1
	}
}
