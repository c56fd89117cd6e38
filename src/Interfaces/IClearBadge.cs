/*
 * Declares a single parameterless ClearBadge call that returns nothing.
 */
namespace Garsania.Interfaces
{
	public interface IClearBadge
	{
		void ClearBadge();
	}
}
