/*
 * Exposes the app version as text and the build number as an integer.
 */
namespace Garsania.Interfaces
{
	public interface IAppVersionProvider
	{
		string AppVersion { get; }

		int BuildNumber { get; }
	}
}
