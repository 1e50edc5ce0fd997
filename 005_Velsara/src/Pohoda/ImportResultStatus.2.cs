namespace Velsara.Pohoda
{
    /// <summary>
    /// Failure is zero, so a default value reads as failure.
    /// </summary>
    public enum ImportResultStatus
    {
        Failure = 0,
        Success = 1,
        PartialSuccess = 2,
    }
}
