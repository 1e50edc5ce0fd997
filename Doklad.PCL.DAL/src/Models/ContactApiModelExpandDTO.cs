/*
 * Carries a contact's names, address and identification numbers as an API model. Only CompanyName
 * reports changes, through NotifyBase's compare-before-raise. The other properties are plain and
 * raise nothing.
 */
using Doklad.PCL.Shared.Enums;

namespace Doklad.PCL.DAL.Models
{
    public class ContactApiModelExpandDTO : NotifyBase
    {
        public ContactApiModelExpandDTO()
        {
            companyName = string.Empty;
            NickName = string.Empty;
            Firstname = string.Empty;
            Surname = string.Empty;
            City = string.Empty;
            Street = string.Empty;
            PostalCode = string.Empty;
            IdentificationNumber = string.Empty;
            VatIdentificationNumber = string.Empty;
        }

        private string companyName;
        public string CompanyName
        {
            get { return companyName; }
            set
            {
                // The old value must be captured before the assignment, because NotifyBase
                // compares it with the value now stored. Setting "A" over "A" raises nothing,
                // while changing "A" to "B" raises once.
                var companyNamePrevValue = companyName;
                companyName = value;
                OnPropertyChanged(propertyName: nameof(CompanyName), value: companyNamePrevValue);
            }
        }

        public string NickName { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string City { get; set; }

        public string Street { get; set; }

        public string PostalCode { get; set; }

        public string IdentificationNumber { get; set; }

        public string VatIdentificationNumber { get; set; }
    }
}
