/*
 * Describes a constant symbol and its country, with value equality over all six properties. The
 * country is compared and hashed through CountryDTO. The constructor fills Country, Code and Name,
 * so a new instance holds no null references.
 */
using System;

namespace Doklad.PCL.DAL.Models
{
    public class ConstantSymbolDTO
    {
        #region Constructor

        public ConstantSymbolDTO()
        {
            Country = new CountryDTO();
            Code = string.Empty;
            Name = string.Empty;
        }
        #endregion

        #region properties & variables

        public int Id { get; set; }

        public CountryDTO Country { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// An int rather than a bool, so equality and hashing use the number itself.
        /// </summary>
        public int IsDefault { get; set; }

        public DateTime DateLastChange { get; set; }

        #endregion
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ConstantSymbolDTO) obj);
        }

        /// <summary>
        /// Seeds the hash with Id, then folds in Country, Code, Name, IsDefault and DateLastChange
        /// in that order as hash*397 ^ fieldHash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = Id;
            hashCode = (hashCode*397) ^ (Country != null ? Country.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (Code != null ? Code.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ IsDefault;
            hashCode = (hashCode*397) ^ DateLastChange.GetHashCode();
            return hashCode;
        }

        protected bool Equals(ConstantSymbolDTO other)
        {
            return Id == other.Id && Equals(Country, other.Country) && string.Equals(Code, other.Code) &&
                   string.Equals(Name, other.Name) && IsDefault == other.IsDefault &&
                   DateLastChange.Equals(other.DateLastChange);
        }
    }
}
