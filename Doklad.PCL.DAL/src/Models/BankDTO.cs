/*
 * Describes a bank and its country, with value equality. Two banks are equal when every field
 * matches, and the country is compared through CountryDTO's own equality. The hash mixes the same
 * fields, so equal banks hash alike.
 */
using System;

namespace Doklad.PCL.DAL.Models
{
    public class BankDTO
    {
        #region Constructor

        public BankDTO()
        {
            Code = string.Empty;
            Country = new CountryDTO();
            Name = string.Empty;
            NumberCode = string.Empty;
            Swift = string.Empty;
        }

        #endregion

        #region properties & variables

        public int Id { get; set; }

        public string Code { get; set; }

        public string NumberCode { get; set; }

        public int CountryId { get; set; }

        public CountryDTO Country { get; set; }

        public DateTime DateLastChange { get; set; }

        public string Swift { get; set; }

        public string Name { get; set; }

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
            // The runtime types must match exactly, so a subclass instance never equals a BankDTO,
            // even with identical fields.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((BankDTO) obj);
        }

        /// <summary>
        /// Starts from Id, then for each field multiplies by 397 and XORs in the field's hash; null
        /// strings add 0. .NET Core randomises string hashes per process, so the result must not be
        /// stored.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = Id;
            hashCode = (hashCode*397) ^ (Code != null ? Code.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (NumberCode != null ? NumberCode.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ CountryId;
            hashCode = (hashCode*397) ^ (Country != null ? Country.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ DateLastChange.GetHashCode();
            hashCode = (hashCode*397) ^ (Swift != null ? Swift.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
            return hashCode;
        }

        /// <summary>
        /// Only called after the type check, so other is a non-null BankDTO here.
        /// </summary>
        protected bool Equals(BankDTO other)
        {
            return Id == other.Id && string.Equals(Code, other.Code) && string.Equals(NumberCode, other.NumberCode) &&
                   CountryId == other.CountryId && Equals(Country, other.Country) &&
                   DateLastChange.Equals(other.DateLastChange) && string.Equals(Swift, other.Swift) &&
                   string.Equals(Name, other.Name);
        }
    }
}
