namespace Doklad.PCL.Shared.GlobalConstants
{
    public class PaymentOptionsCodeConstants
    {
        /// <summary>
        /// Bank transfer
        /// </summary>
        public const string BankTransfer = "B";

        /// <summary>
        /// Credit card
        /// </summary>
        public const string CreditCard = "P";

        /// <summary>
        /// On spot
        /// </summary>
        public const string Cash = "H";

        /// <summary>
        /// On delivery
        /// </summary>
        public const string CashOnDelivery = "D";

        /// <summary>
        /// Due net (invoiced)
        /// </summary>
        public const string Credit = "Z";

        /// <summary>
        /// Proforma invoice
        /// </summary>
        public const string Proforma = "ZF";

        /// <summary>
        /// Cent match
        /// </summary>
        public const string CentMatch = "HD";
    }

}
