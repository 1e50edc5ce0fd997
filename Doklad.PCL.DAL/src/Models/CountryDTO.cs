/*
 * Describes a country and its currency, with value equality. Id, CurrencyId, the Currency object
 * (through CurrencyDTO's equality), Code and DateLastChange must all match. The hash mixes the
 * same fields in the same order.
 */
using System;

namespace Doklad.PCL.DAL.Models
{
    public class CountryDTO
    {
        #region Constructor

        public CountryDTO()
        {
            Currency = new CurrencyDTO();
            Code = string.Empty;
        }

        #endregion

        #region properties & variables

        public int Id { get; set; }

        /// <summary>
        /// Stored apart from Currency.Id and compared on its own, so the two values can disagree.
        /// </summary>
        public int CurrencyId { get; set; }

        public CurrencyDTO Currency { get; set; }

        public string Code { get; set; }

        public DateTime DateLastChange { get; set; }

        #endregion
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((CountryDTO)obj);
        }

        /// <summary>
        /// For example, Id 1 and CurrencyId 3 give 1*397 ^ 3 = 398 before the currency, code and
        /// date are folded in the same way.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = Id;
            hashCode = (hashCode * 397) ^ CurrencyId;
            hashCode = (hashCode * 397) ^ (Currency != null ? Currency.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Code != null ? Code.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ DateLastChange.GetHashCode();
            return hashCode;
        }

        protected bool Equals(CountryDTO other)
        {
            return Id == other.Id && CurrencyId == other.CurrencyId && Equals(Currency, other.Currency) && string.Equals(Code, other.Code) && DateLastChange.Equals(other.DateLastChange);

        }
    }
}
