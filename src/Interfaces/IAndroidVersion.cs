/*
 * Declares three version readings, each returned as a double.
 */
namespace Garsania.Interfaces
{
	public interface IAndroidVersion
	{
		double GetVersion();
		double GetBuildNumber();
		double GetVersionNumber();
	}
}
