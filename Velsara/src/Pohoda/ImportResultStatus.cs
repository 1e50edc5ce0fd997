/*
 * Lists three import outcomes: failure, success, or partial success.
 */
namespace Velsara.Pohoda
{
    public enum ImportResultStatus
    {
        Failure,

        Success,

        PartialSuccess
    }
}
