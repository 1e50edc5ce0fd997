/*
 * Navigation modes numbered 0 to 4, with New as the default.
 */
namespace Doklad.PCL.Shared.Enums
{
    public enum NavigationModeEnum
    {
        New, Back, Forward, Refresh, Reset
    }
}
