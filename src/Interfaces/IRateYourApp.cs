/*
 * Declares a single parameterless RateMyApp call that returns nothing.
 */
namespace Garsania.Interfaces
{
    public interface IRateYourApp
    {
        void RateMyApp();
    }
}
