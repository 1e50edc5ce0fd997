/*
 * Describes a contact: company or person, address, phone and e-mail details, identification
 * numbers, discount and a default bank account. Every assignment to a field-backed property raises
 * PropertyChanged, and equality covers all of the contact's data. Equals and GetHashCode walk the
 * same fields in the same order; the country is delegated to CountryDTO's equality. The default
 * bank account's type overrides no equality, so it matches only by reference. The constructor sets
 * every string to empty and creates the nested country and bank account, so a new contact holds no
 * null references.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Doklad.PCL.DAL.Models.Interfaces;

namespace Doklad.PCL.DAL.Models
{
    /// <summary>
    /// Raises its own change events rather than inheriting NotifyBase, so the old and new values
    /// are never compared before raising.
    /// </summary>
    public class ContactDTO : IBaseDTO, INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// The constructor assigns backing fields directly, so construction raises no
        /// PropertyChanged. DefaultBankAccount goes through an auto-property, which raises nothing
        /// either.
        /// </summary>
        public ContactDTO()
        {
            companyName = string.Empty;
            country = new CountryDTO();
            city = string.Empty;
            DefaultBankAccount = new BankAccountDTO();
            email = string.Empty;
            fax = string.Empty;
            firstname = string.Empty;
            identificationNumber = string.Empty;
            mobile = string.Empty;
            surname = string.Empty;
            postalCode = string.Empty;
            street = string.Empty;
            phone = string.Empty;
            title = string.Empty;
            vatIdentificationNumber = string.Empty;
            vatIdentificationNumberSk = string.Empty;
            www = string.Empty;
        }

        #endregion

        #region properties & variables

        /// <summary>
        /// Like every field-backed property here, this setter stores the value and then raises with
        /// its own name, even when the value is unchanged. Listeners must cope with repeated
        /// events.
        /// </summary>
        private string fax;
        public string Fax
        {
            get { return fax; }
            set
            {
                fax = value;
                OnPropertyChanged(nameof(Fax));
            }
        }

        /// <summary>
        /// Id, CountryId, CreditCheck and DefaultBankAccount are plain auto-properties. Changing
        /// them raises no event, yet all four take part in Equals and GetHashCode.
        /// </summary>
        public int Id { get; set; }

        private string companyName;
        public string CompanyName
        {
            get { return companyName; }
            set
            {
                companyName = value;
                OnPropertyChanged(nameof(CompanyName));
            }
        }

        private string identificationNumber;
        public string IdentificationNumber
        {
            get { return identificationNumber; }
            set
            {
                identificationNumber = value;
                OnPropertyChanged(nameof(IdentificationNumber));
            }
        }

        /// <summary>
        /// Kept separately from Country, and setting one does not update the other. Both are
        /// compared in Equals: two contacts with CountryId 5 are unequal if one's Country.Id is 5
        /// and the other's is 0. AgendaDTO.Legislation reads this value.
        /// </summary>
        public int CountryId { get; set; }

        /// <summary>
        /// Replacing Country raises the Country event only. Changes made inside the CountryDTO
        /// raise nothing, since that type has no notification.
        /// </summary>
        private CountryDTO country;
        public CountryDTO Country
        {
            get { return country; }
            set
            {
                country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        private string city;
        public string City
        {
            get { return city; }
            set
            {
                city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        private string email;
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        private string firstname;
        public string Firstname
        {
            get { return firstname; }
            set
            {
                firstname = value;
                OnPropertyChanged(nameof(Firstname));
            }
        }

        private string surname;
        public string Surname
        {
            get { return surname; }
            set
            {
                surname = value;
                OnPropertyChanged(nameof(Surname));
            }
        }

        /// <summary>
        /// Hashed with bool.GetHashCode, which gives 1 for true and 0 for false.
        /// </summary>
        private bool isSendReminder;
        public bool IsSendReminder
        {
            get { return isSendReminder; }
            set
            {
                isSendReminder = value;
                OnPropertyChanged(nameof(IsSendReminder));
            }
        }

        private string mobile;
        public string Mobile
        {
            get { return mobile; }
            set
            {
                mobile = value;
                OnPropertyChanged(nameof(Mobile));
            }
        }

        private string phone;
        public string Phone
        {
            get { return phone; }
            set
            {
                phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        private string postalCode;
        public string PostalCode
        {
            get { return postalCode; }
            set
            {
                postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
            }
        }

        private string street;
        public string Street
        {
            get { return street; }
            set
            {
                street = value;
                OnPropertyChanged(nameof(Street));
            }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string vatIdentificationNumber;
        public string VatIdentificationNumber
        {
            get { return vatIdentificationNumber; }
            set
            {
                vatIdentificationNumber = value;
                OnPropertyChanged(nameof(VatIdentificationNumber));
            }
        }

        /// <summary>
        /// Stored, compared and hashed independently of VatIdentificationNumber; setting one leaves
        /// the other as it was.
        /// </summary>
        private string vatIdentificationNumberSk;
        public string VatIdentificationNumberSk
        {
            get { return vatIdentificationNumberSk; }
            set
            {
                vatIdentificationNumberSk = value;
                OnPropertyChanged(propertyName: nameof(VatIdentificationNumberSk));
            }
        }

        private string www;
        public string Www
        {
            get { return www; }
            set
            {
                www = value;
                OnPropertyChanged(propertyName: nameof(Www));
            }
        }

        /// <summary>
        /// Compared with decimal ==, which ignores trailing zeros, so 5.0 equals 5.00.
        /// decimal.GetHashCode gives them the same hash too.
        /// </summary>
        private decimal discountPercentage;
        public decimal DiscountPercentage
        {
            get { return discountPercentage; }
            set
            {
                discountPercentage = value;
                OnPropertyChanged(propertyName: nameof(DiscountPercentage));
            }
        }

        /// <summary>
        /// Part of equality, so two otherwise identical contacts stamped at different times are not
        /// equal. DateTime equality compares ticks only and ignores Kind.
        /// </summary>
        private DateTime dateLastChange;
        public DateTime DateLastChange
        {
            get { return dateLastChange; }
            set
            {
                dateLastChange = value;
                OnPropertyChanged(propertyName: nameof(DateLastChange));
            }
        }

        public int CreditCheck { get; set; }

        /// <summary>
        /// The constructor puts a fresh BankAccountDTO here. Because that type keeps reference
        /// equality, two newly constructed contacts are not Equal, since each holds its own account
        /// instance.
        /// </summary>
        public BankAccountDTO DefaultBankAccount { get; set; }

        #endregion


        /// <summary>
        /// Raised through OnPropertyChanged. With no subscribers the null-conditional call simply
        /// does nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null gives false and the same reference gives true. A different runtime type gives
        /// false, so a subclass never equals a ContactDTO. Only after these checks are the fields
        /// compared.
        /// </summary>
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

            return Equals((ContactDTO) obj);
        }

        /// <summary>
        /// Seeds with identificationNumber's hash and folds in each later field as hash*397 ^
        /// fieldHash, with null strings adding 0. The field list mirrors Equals so equal contacts
        /// hash alike; a field added to one method must be added to the other.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked makes the repeated *397 wrap on overflow instead of throwing, even when
            // the build enables overflow checking.
            unchecked
            {
                var hashCode = (identificationNumber != null ? identificationNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (companyName != null ? companyName.GetHashCode() : 0);
                // Uses CountryDTO's value-based hash, which agrees with the CountryDTO equality
                // used in Equals.
                hashCode = (hashCode*397) ^ (country != null ? country.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (city != null ? city.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (email != null ? email.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (fax != null ? fax.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (firstname != null ? firstname.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (surname != null ? surname.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ isSendReminder.GetHashCode();
                hashCode = (hashCode*397) ^ (mobile != null ? mobile.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (postalCode != null ? postalCode.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (street != null ? street.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ dateLastChange.GetHashCode();
                hashCode = (hashCode*397) ^ discountPercentage.GetHashCode();
                hashCode = (hashCode*397) ^ (phone != null ? phone.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (title != null ? title.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (vatIdentificationNumber != null ? vatIdentificationNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (vatIdentificationNumberSk != null ? vatIdentificationNumberSk.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (www != null ? www.GetHashCode() : 0);
                // Int fields are XORed in as they are. For example, a running hash of 1 and an Id
                // of 7 give 397 ^ 7 = 394.
                hashCode = (hashCode*397) ^ Id;
                hashCode = (hashCode*397) ^ CountryId;
                hashCode = (hashCode*397) ^ CreditCheck;
                // Falls back to object's identity hash, since BankAccountDTO overrides none. This
                // matches the reference comparison in Equals.
                hashCode = (hashCode*397) ^ (DefaultBankAccount != null ? DefaultBankAccount.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Reads the other contact's private fields directly, which a method of the same class may
        /// do. other is non-null because the public Equals checked it first.
        /// </summary>
        protected bool Equals(ContactDTO other)
        {
            return string.Equals(identificationNumber, other.identificationNumber) &&
                   string.Equals(companyName, other.companyName) && Equals(country, other.country) &&
                   string.Equals(city, other.city) && string.Equals(email, other.email) &&
                   string.Equals(fax, other.fax) && string.Equals(firstname, other.firstname) &&
                   string.Equals(surname, other.surname) && isSendReminder.Equals(other.isSendReminder) &&
                   string.Equals(mobile, other.mobile) && string.Equals(postalCode, other.postalCode) &&
                   string.Equals(street, other.street) && dateLastChange.Equals(other.dateLastChange) &&
                   discountPercentage == other.discountPercentage && string.Equals(phone, other.phone) &&
                   string.Equals(title, other.title) &&
                   string.Equals(vatIdentificationNumber, other.vatIdentificationNumber) &&
                   string.Equals(vatIdentificationNumberSk, other.vatIdentificationNumberSk) &&
                   string.Equals(www, other.www) && Id == other.Id && CountryId == other.CountryId &&
                   CreditCheck == other.CreditCheck && Equals(DefaultBankAccount, other.DefaultBankAccount);
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Raises unconditionally. CallerMemberName fills in the name when it is omitted, although
        /// every setter here passes nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
