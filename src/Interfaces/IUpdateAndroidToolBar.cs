/*
 * Declares a single parameterless UpdateToolBar call that returns nothing.
 */
namespace Garsania.Interfaces
{
    public interface IUpdateAndroidToolBar
    {
        void UpdateToolBar();
    }
}
