/*
 * Part of the stand-in for the invoicing service's SDK (see ApiExplorer.cs).
 */
namespace IdokladSdk.Enums
{
    public enum FilterOperator
    {
        Equals, GreaterThanOrEqual
    }

    public enum ExportableEntityTypeEnum
    {
        IssuedInvoice
    }

    public enum BatchResultTypeEnum
    {
        Ok, Failure
    }
}
