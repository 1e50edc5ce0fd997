/*
 * Login outcome values; IsLoged is 0, so it is the default.
 */
namespace Doklad.PCL.Shared.Enums
{
    public enum LoginEnum
    {
        IsLoged, NotFound
    }
}
