/*
 * Holds one bank account with its bank and currency. The constructor sets every string to empty
 * and creates the nested bank and currency, so none of them is null on a new instance. No equality
 * is overridden, so two accounts compare equal only when they are the same instance.
 */
using System;

namespace Doklad.PCL.DAL.Models
{
    public class BankAccountDTO
    {
        #region Constructor

        public BankAccountDTO()
        {
            AccountNumber = string.Empty;
            Bank = new BankDTO();
            Currency = new CurrencyDTO();
            Iban = string.Empty;
            Name = string.Empty;
            Swift = string.Empty;
        }

        #endregion
        #region properties
        public int Id { get; set; }

        public BankDTO Bank { get; set; }

        public int BankId { get; set; }

        public CurrencyDTO Currency { get; set; }

        public int CurrencyId { get; set; }

        public DateTime DateLastChange { get; set; }

        public bool IsDefault { get; set; }

        public string AccountNumber { get; set; }

        public string Iban { get; set; }

        public string Swift { get; set; }

        public string Name { get; set; }

        #endregion 
    }
}
