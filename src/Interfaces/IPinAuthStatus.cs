/*
 * Declares one synchronous check, PinPasscodeEnabled, that returns a boolean.
 */
namespace Garsania.Interfaces
{
	public interface IPinAuthStatus
	{
		bool PinPasscodeEnabled();
	}
}
