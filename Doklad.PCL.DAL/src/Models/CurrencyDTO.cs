/*
 * Describes a currency by code, symbol and a country string, with value equality over Id and those
 * three strings. It is the innermost link of the country and bank equality chains, so its rules
 * decide when those match.
 */
using System;

namespace Doklad.PCL.DAL.Models
{
    public class CurrencyDTO
    {
        #region Constructor

        public CurrencyDTO()
        {
            Code = string.Empty;
            Symbol = string.Empty;
            Country = string.Empty;
        }

        #endregion

        #region properties & variables

        public int Id { get; set; }

        public string Code { get; set; }

        public string Symbol { get; set; }

        public string Country { get; set; }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The runtime types must match exactly, so a derived instance never compares equal.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((CurrencyDTO)obj);
        }

        /// <summary>
        /// string.GetHashCode is ordinal, like the string.Equals used below, but in .NET Core it
        /// varies from process to process. The hash is therefore only good within one run.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = Id;
            hashCode = (hashCode * 397) ^ (Code != null ? Code.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Symbol != null ? Symbol.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Country != null ? Country.GetHashCode() : 0);
            return hashCode;
        }

        protected bool Equals(CurrencyDTO other)
        {
            return Id == other.Id && string.Equals(Code, other.Code) && string.Equals(Symbol, other.Symbol) &&
                   string.Equals(Country, other.Country);
        }
    }
}
