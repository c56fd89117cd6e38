/*
 * Declares two boolean-returning crash reporting calls and a parameterless ForceCrash method.
 */
namespace Garsania.Interfaces
{
	public interface ICrashReporting
	{
		bool CrashReportingInit();

		bool CrashReportingMisc();

		void ForceCrash();
	}
}
