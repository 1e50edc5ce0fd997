/*
 * Holds an agenda's settings together with its contact. Assigning Contact or Name always raises
 * PropertyChanged, even when the new value equals the old one. The other properties raise nothing,
 * and Legislation is worked out again on every read.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Doklad.PCL.Shared.Enums;

namespace Doklad.PCL.DAL.Models
{
    public sealed class AgendaDTO : INotifyPropertyChanged
    {
        public AgendaDTO()
        {
            contact = new ContactDTO();
            name = string.Empty;
        }

        #region properties & variables
        public int Id { get; set; }

        public int ContactId { get; set; }

        private ContactDTO contact;
        public ContactDTO Contact
        {
            get { return contact; }
            set
            {
                contact = value;
                OnPropertyChanged();
            }
        }

        public bool HasVatRegimeOss { get; set; }

        public bool IsRegisteredForVat { get; set; }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged();
            }
        }

        public int PrefferedPrice { get; set; }

        public int PrefferedVatRate { get; set; }

        public int RoundingDifference { get; set; }

        /// <summary>
        /// Reads Contact.CountryId rather than Contact.Country.Id, so replacing only the Country
        /// object leaves the result unchanged. The result is Slovakia only when that id equals
        /// CountryEnum.SK.
        /// </summary>
        public LegislationEnum Legislation
        {
            get
            {
                return Contact.CountryId == (int)CountryEnum.SK ? LegislationEnum.Slovakia : LegislationEnum.CzechRepublic;
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, which is why the setters call it
        /// with no argument.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

}
