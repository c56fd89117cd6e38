/*
 * Two image formats, PNG and JPEG; as unnumbered enum members they take the values 0 and 1.
 */
namespace Garsania.Utils
{
	public enum FileFormat_Enum
	{
		PNG, JPEG
	}
}
