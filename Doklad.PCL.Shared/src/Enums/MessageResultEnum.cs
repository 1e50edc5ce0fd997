/*
 * Message result values; Yes is pinned to 6, so No is 7.
 */
namespace Doklad.PCL.Shared.Enums
{
    public enum MessageResultEnum
    {
        None, OK, Cancel, Yes = 6, No
    }
}
