namespace Doklad.PCL.DAL.Models
{
    /// <summary>
    /// The agenda's totals as the service counts them.
    /// </summary>
    public class AgendaSummaryDTO
    {
        public int IssuedInvoicesCount { get; set; }
    }
}
