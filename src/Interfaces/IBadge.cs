/*
 * Declares one call that receives a badge number as an int.
 */
namespace Garsania.Interfaces
{
	public interface IBadge
	{
		void GetNotificationBadge(int badgeNo);
	}
}
