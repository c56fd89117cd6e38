/*
 * Declares a single parameterless OpenAppSettings call that returns nothing.
 */
namespace Garsania.Interfaces
{
	public interface IOpenSettings
	{
		void OpenAppSettings();
	}
}
