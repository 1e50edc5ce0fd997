/*
 * Carries an address as printed on a document: names, street, city, postal code, country and
 * identification numbers. The constructor sets every string to empty, so none is null. Country is
 * text while CountryId is a number, and nothing here keeps the two in step.
 */
namespace Doklad.PCL.DAL.Models
{
    public class DocumentAddressApiModelDTO
    {
        public DocumentAddressApiModelDTO()
        {
            NickName = string.Empty;
            Firstname = string.Empty;
            Surname = string.Empty;
            City = string.Empty;
            Country = string.Empty;
            Street = string.Empty;
            PostalCode = string.Empty;
            IdentificationNumber = string.Empty;
            VatIdentificationNumber = string.Empty;
            VatIdentificationNumberSk = string.Empty;
        }

        public int Id { get; set; }

        public string NickName { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public int CountryId { get; set; }

        public string Street { get; set; }

        public string PostalCode { get; set; }

        public string IdentificationNumber { get; set; }

        public string VatIdentificationNumber { get; set; }

        public string VatIdentificationNumberSk { get; set; }
    }
}
