/*
 * Models one issued invoice: numbering, dates, purchaser and both document addresses, currency and
 * exchange rate, payment and symbol data, bank details, totals in invoice and home currency, items
 * and print settings. Selected setters pass the previous value to NotifyBase, so PropertyChanged
 * fires only on a real change; the remaining properties raise nothing. Equals and GetHashCode
 * cover every stored field in one matching order. Nested models compare through their own
 * equality, while the purchaser and the item list compare by reference.
 */
using System;
using System.Collections.Generic;
using Doklad.PCL.Shared.Enums;
using Doklad.PCL.DAL.Models.Interfaces;

namespace Doklad.PCL.DAL.Models
{
    public class IssuedInvoiceDTO : NotifyBase, IBaseDTO
    {
        #region Constructor

        /// <summary>
        /// Nested models and the item list are assigned to the backing fields directly, so
        /// construction raises no events and a new invoice holds no null references. Dates stay at
        /// DateTime.MinValue and numbers at zero.
        /// </summary>
        public IssuedInvoiceDTO()
        {
            purchaser = new ContactApiModelExpandDTO();
            myCompanyDocumentAddress = new DocumentAddressApiModelDTO();
            purchaserDocumentAddress = new DocumentAddressApiModelDTO();
            currency = new CurrencyDTO();
            paymentOption = new PaymentOptionDTO();
            issuedInvoiceItems = new List<IssuedInvoiceItemDTO>();
            description = string.Empty;
            variableSymbol = string.Empty;
            constantSymbol = new ConstantSymbolDTO();
            orderNumber = string.Empty;

            DocumentNumber = string.Empty;
            Swift = string.Empty;
            Iban = string.Empty;
            AccountNumber = string.Empty;
            BankName = string.Empty;
            BankNumberCode = string.Empty;
            Note = string.Empty;
            LanguageCode = string.Empty;
            ItemsTextPrefix = string.Empty;
            ItemsTextSuffix = string.Empty;
            ReportColorValue = string.Empty;
        }

        #endregion


        #region properties & variables

        /// <summary>
        /// Id fakturu
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Cislo fakturu s lomkou
        /// </summary>
        public string DocumentNumber { get; set; }
        /// <summary>
        /// Poradove cislo fakturu
        /// </summary>
        public int DocumentSerialNumber { get; set; }
        /// <summary>
        /// Zlava v %
        /// </summary>
        public decimal DiscountPercentage { get; set; }

        /// <summary>
        /// Backing field for Description. The setter below keeps the old value so that NotifyBase
        /// can compare it with the new one.
        /// </summary>
        string description;
        /// <summary>
        /// Popis
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                // Taking the old value before the store is what makes the check work, because
                // NotifyBase reads the property again afterwards. Replacing "x" with "x" raises
                // nothing, while replacing "x" with "y" raises once.
                var descriptionPrevValue = description;
                this.description = value;
                OnPropertyChanged(propertyName: nameof(Description), value: descriptionPrevValue);
            }
        }

        /// <summary>
        /// Changes are judged by CurrencyDTO.Equals, so a different instance with the same Id,
        /// Code, Symbol and Country raises no event. CurrencyId is a separate value and this setter
        /// does not update it.
        /// </summary>
        CurrencyDTO currency;
        /// <summary>
        /// Meny fakturu
        /// </summary>        
        public CurrencyDTO Currency
        {
            get { return currency; }
            set
            {
                var currencyPrevValue = currency;
                this.currency = value;
                OnPropertyChanged(propertyName: nameof(Currency), value: currencyPrevValue);
            }
        }

        /// <summary>
        /// PaymentOptionDTO's own equality decides whether an assignment counts as a change.
        /// </summary>
        PaymentOptionDTO paymentOption;
        /// <summary>
        /// moznost platby
        /// </summary>
        public PaymentOptionDTO PaymentOption
        {
            get { return paymentOption; }
            set
            {
                var paymentOptionPrevValue = paymentOption;
                this.paymentOption = value;
                OnPropertyChanged(propertyName: nameof(PaymentOption), value: paymentOptionPrevValue);
            }
        }

        /// <summary>
        /// Judged by ConstantSymbolDTO's value equality. ConstantSymbolId is a separate value and
        /// this setter does not update it.
        /// </summary>
        ConstantSymbolDTO constantSymbol;
        /// <summary>
        /// konstantny symbol        
        /// </summary>
        public ConstantSymbolDTO ConstantSymbol
        {
            get { return constantSymbol; }
            set
            {
                var constantSymbolPrevValue = constantSymbol;
                constantSymbol = value;
                OnPropertyChanged(propertyName: nameof(ConstantSymbol), value: constantSymbolPrevValue);
            }
        }


        /// <summary>
        /// Id menu fakturu
        /// </summary>
        public int CurrencyId { get; set; }
        /// <summary>
        /// Vystavovat v rezime OSS pre miesto plnenia
        /// </summary>
        public bool HasVatRegimeOss { get; set; }
        /// <summary>
        /// API model zakaznika
        /// </summary>
        ContactApiModelExpandDTO purchaser;
        /// <summary>
        /// ContactApiModelExpandDTO overrides no equality, so the comparison is by reference. Any
        /// new instance raises the event, even with identical data.
        /// </summary>
        public ContactApiModelExpandDTO Purchaser
        {
            get { return purchaser; }
            set
            {
                var purchaserPrevValue = purchaser;
                purchaser = value;
                OnPropertyChanged(propertyName: nameof(Purchaser), value: purchaserPrevValue);
            }
        }


        /// <summary>
        /// Both document-address setters store the value without raising any notification.
        /// </summary>
        DocumentAddressApiModelDTO myCompanyDocumentAddress;
        /// <summary>
        /// Fakturacna adresa dodavatela
        /// </summary>
        public DocumentAddressApiModelDTO MyCompanyDocumentAddress
        {
            get { return myCompanyDocumentAddress; }
            set
            {
                myCompanyDocumentAddress = value;
            }
        }

        /// <summary>
        /// Holds the purchaser's address as printed, apart from Purchaser; assigning a new
        /// Purchaser does not refresh it.
        /// </summary>
        DocumentAddressApiModelDTO purchaserDocumentAddress;
        /// <summary>
        /// Faktural adresa parnera
        /// </summary>
        public DocumentAddressApiModelDTO PurchaserDocumentAddress
        {
            get { return purchaserDocumentAddress; }
            set
            {
                purchaserDocumentAddress = value;
            }
        }

        /// <summary>
        /// id firmy platitela
        /// </summary>
        public int PurchaserId { get; set; }
        /// <summary>
        /// Spolu DPH menou faktury
        /// </summary>
        public decimal TotalVat { get; set; }
        /// <summary>
        /// Spolu DPH v Hlavnej (domacej) mene
        /// </summary>
        public decimal TotalVatHc { get; set; }
        /// <summary>
        /// Cena spolu bez DPH menou faktury
        /// </summary>
        public decimal TotalWithoutVat { get; set; }
        /// <summary>
        /// Spolu bez DPH v Hlavnej (domacej) mene
        /// </summary>
        public decimal TotalWithoutVatHc { get; set; }
        /// <summary>
        /// Spolu s DPH (celkova suma za fakturu) v mene fakturu
        /// </summary>
        public decimal TotalWithVat { get; set; }
        /// <summary>
        /// Spolu s DPH (celkova suma za fakturu) v Hlavnej (domacej) mene
        /// </summary>
        public decimal TotalWithVatHc { get; set; }

        /// <summary>
        /// The date setters compare by DateTime equality, which uses ticks only, so re-assigning
        /// the same instant raises nothing.
        /// </summary>
        DateTime dateOfIssue;
        /// <summary>
        /// datum vystavenia
        /// </summary>
        public DateTime DateOfIssue
        {
            get { return dateOfIssue; }
            set
            {
                var dateOfIssuePrevValue = dateOfIssue;
                dateOfIssue = value;
                OnPropertyChanged(propertyName: nameof(DateOfIssue), value: dateOfIssuePrevValue);
            }
        }

        /// <summary>
        /// All four dates take part in equality and hashing, so two invoices that differ only in
        /// this date are not equal.
        /// </summary>
        DateTime dateOfMaturity;
        /// <summary>
        /// datum splatnosti
        /// </summary>
        public DateTime DateOfMaturity
        {
            get { return dateOfMaturity; }
            set
            {
                var dateOfMaturityPrevValue = dateOfMaturity;
                dateOfMaturity = value;
                OnPropertyChanged(propertyName: nameof(DateOfMaturity), value: dateOfMaturityPrevValue);
            }
        }

        DateTime dateOfTaxing;
        /// <summary>
        /// datum zdanitelneho plnenia
        /// </summary>
        public DateTime DateOfTaxing
        {
            get { return dateOfTaxing; }
            set
            {
                var dateOfTaxingPrevValue = dateOfTaxing;
                dateOfTaxing = value;
                OnPropertyChanged(propertyName: nameof(DateOfTaxing), value: dateOfTaxingPrevValue);
            }
        }

        /// <summary>
        /// A new invoice holds DateTime.MinValue here, as in every date field, until a value is
        /// assigned.
        /// </summary>
        DateTime dateOfPayment;
        /// <summary>
        /// datum uhrady
        /// </summary>
        public DateTime DateOfPayment
        {
            get { return dateOfPayment; }
            set
            {
                var dateOfPaymentPrevValue = dateOfPayment;
                dateOfPayment = value;
                OnPropertyChanged(propertyName: nameof(DateOfPayment), value: dateOfPaymentPrevValue);
            }
        }

        /// <summary>
        /// Konstantny symbol
        /// </summary>
        public int ConstantSymbolId { get; set; }
        /// <summary>
        /// Stored as a string, so leading zeros are kept: "0012" differs from "12" both in Equals
        /// and in the change check.
        /// </summary>
        string variableSymbol;
        /// <summary>
        /// Variabilny symbol
        /// </summary>
        public string VariableSymbol
        {
            get { return variableSymbol; }
            set
            {
                var variableSymbolPrevValue = variableSymbol;
                variableSymbol = value;
                OnPropertyChanged(propertyName: nameof(VariableSymbol), value: variableSymbolPrevValue);
            }
        }

        /// <summary>
        /// Cislo banky
        /// </summary>
        public string Swift { get; set; }
        /// <summary>
        /// Iban, like Swift, AccountNumber and the other bank fields, is a plain auto-property. It
        /// raises no notification but takes part in equality and hashing.
        /// </summary>
        public string Iban { get; set; }
        /// <summary>
        /// Cislo uctu
        /// </summary>
        public string AccountNumber { get; set; }
        /// <summary>
        /// Nazov banky
        /// </summary>
        public string BankName { get; set; }
        /// <summary>
        /// Kod banky
        /// </summary>
        public string BankNumberCode { get; set; }
        /// <summary>
        /// Id banky
        /// </summary>
        public int BankId { get; set; }
        /// <summary>
        /// Decimal comparison treats 1.0 and 1.00 as equal, so such a reassignment raises no event.
        /// </summary>
        decimal exchangeRateAmount;
        /// <summary>
        /// Hodnota kurzu meny
        /// </summary>
        public decimal ExchangeRateAmount
        {
            get { return exchangeRateAmount; }
            set
            {
                var exchangeRateAmountPrevValue = exchangeRateAmount;
                exchangeRateAmount = value;
                OnPropertyChanged(propertyName: nameof(ExchangeRateAmount), value: exchangeRateAmountPrevValue);
            }
        }
        /// <summary>
        /// HasExchangeRate reads this value together with ExchangeRateAmount.
        /// </summary>
        decimal exchangeRate;
        /// <summary>
        /// Kurz meny
        /// </summary>
        public decimal ExchangeRate
        {
            get { return exchangeRate; }
            set
            {
                var exchangeRatePrevValue = exchangeRate;
                exchangeRate = value;
                OnPropertyChanged(propertyName: nameof(ExchangeRate), value: exchangeRatePrevValue);

            }
        }

        /// <summary>
        /// Id moznosti platby
        /// </summary>
        public int PaymentOptionId { get; set; }

        /// <summary>
        /// The comparison is ordinal, so changing only the case, as from "A1" to "a1", counts as a
        /// change and raises the event.
        /// </summary>
        string orderNumber;
        /// <summary>
        /// Cislo objednavky
        /// </summary>
        public string OrderNumber
        {
            get { return orderNumber; }
            set
            {
                var orderNumberPrevValue = orderNumber;
                orderNumber = value;
                OnPropertyChanged(propertyName: nameof(OrderNumber), value: orderNumberPrevValue);
            }
        }
        /// <summary>
        /// Poznamka na konci faktury
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// Jazyk na fakture - je to property name zo suboru so zlokalizovanymi slovami/vetami (kod jazyka)
        /// </summary>
        public string LanguageCode { get; set; }


        /// <summary>
        /// Text, ktory sa na fakture nachadza na konci, za zadanymi polozkami
        /// </summary>
        public string ItemsTextSuffix { get; set; }
        /// <summary>
        /// Text, ktory sa na fakture nachadza pred polozkami - od ktoreho sa liste zadane polozky
        /// </summary>
        public string ItemsTextPrefix { get; set; }
        /// <summary>
        /// Farba textu, pomocou HEX hodnoty
        /// </summary>
        public string ReportColorValue { get; set; }

        /// <summary>
        /// List&lt;T&gt; overrides no equality, so both the setter and Equals compare the list by
        /// reference. Adding items to the same list raises nothing, while assigning a new list
        /// always raises, even with the same items.
        /// </summary>
        List<IssuedInvoiceItemDTO> issuedInvoiceItems;
        /// <summary>
        /// Fakturalne polozky
        /// </summary>
        public List<IssuedInvoiceItemDTO> IssuedInvoiceItems
        {
            get { return issuedInvoiceItems; }
            set
            {
                var issuedInvoiceItemsPrevValue = issuedInvoiceItems;
                issuedInvoiceItems = value;
                OnPropertyChanged(propertyName: nameof(IssuedInvoiceItems), value: issuedInvoiceItemsPrevValue);
            }
        }

        /// <summary>
        /// Starts at 0. Being an int, it raises whenever the number changes, as from 0 to 1, but
        /// not when 1 is assigned over 1.
        /// </summary>
        int exported = 0;
        public int Exported
        {
            get { return exported; }
            set
            {
                var exportedPrevValue = exported;
                exported = value;
                OnPropertyChanged(propertyName: nameof(Exported), value: exportedPrevValue);
            }
        }

        /// <summary>
        /// Starts as true, so a new invoice is visible until set otherwise. It is part of equality
        /// and hashing.
        /// </summary>
        bool isVisible = true;
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                var isVisiblePrevValue = isVisible;
                isVisible = value;
                OnPropertyChanged(propertyName: nameof(IsVisible), value: isVisiblePrevValue);
            }
        }

        #endregion

        /// <summary>
        /// True whenever the two values differ: ExchangeRate 1 with ExchangeRateAmount 1 gives
        /// false, while 25.5 with 1 gives true. A new invoice has both at 0, so the result is
        /// false.
        /// </summary>
        public bool HasExchangeRate => ExchangeRate != ExchangeRateAmount;

        /// <summary>
        /// Null gives false, the same reference gives true and a different runtime type gives
        /// false. Only an exact IssuedInvoiceDTO reaches the field-by-field comparison.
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

            return Equals((IssuedInvoiceDTO)obj);
        }

        /// <summary>
        /// Mixes every field compared in Equals, in the same order, as hash*397 ^ fieldHash, and
        /// unchecked lets overflow wrap. Nested models use their own hashes and the item list its
        /// identity hash. Strings hash differently in each process, so the value is not fit for
        /// storing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // The purchaser's type overrides no hash, so this part follows the instance rather
                // than its data.
                var hashCode = (purchaser != null ? purchaser.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ dateOfIssue.GetHashCode();
                hashCode = (hashCode * 397) ^ dateOfMaturity.GetHashCode();
                hashCode = (hashCode * 397) ^ dateOfTaxing.GetHashCode();
                hashCode = (hashCode * 397) ^ dateOfPayment.GetHashCode();
                // Each nested model contributes the hash its type defines; for CurrencyDTO and
                // ConstantSymbolDTO that hash is value-based.
                hashCode = (hashCode * 397) ^ (currency != null ? currency.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (paymentOption != null ? paymentOption.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ exchangeRateAmount.GetHashCode();
                hashCode = (hashCode * 397) ^ exchangeRate.GetHashCode();
                // Identity hash of the list instance, matching the reference comparison in Equals.
                hashCode = (hashCode * 397) ^ (issuedInvoiceItems != null ? issuedInvoiceItems.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (description != null ? description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (variableSymbol != null ? variableSymbol.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (constantSymbol != null ? constantSymbol.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (orderNumber != null ? orderNumber.GetHashCode() : 0);
                // Int fields are XORed in as they are. For example, a running hash of 2 and
                // exported 1 give 794 ^ 1 = 795.
                hashCode = (hashCode * 397) ^ exported;
                hashCode = (hashCode * 397) ^ isVisible.GetHashCode();
                // From here on the auto-properties are hashed, read through their public getters.
                hashCode = (hashCode * 397) ^ Id;
                hashCode = (hashCode * 397) ^ (DocumentNumber != null ? DocumentNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ DocumentSerialNumber;
                hashCode = (hashCode * 397) ^ DiscountPercentage.GetHashCode();
                hashCode = (hashCode * 397) ^ CurrencyId;
                hashCode = (hashCode * 397) ^ PurchaserId;
                // Equal decimals such as 10.0 and 10.00 hash alike, which matches the ==
                // comparison of totals in Equals.
                hashCode = (hashCode * 397) ^ TotalVat.GetHashCode();
                hashCode = (hashCode * 397) ^ TotalVatHc.GetHashCode();
                hashCode = (hashCode * 397) ^ TotalWithoutVat.GetHashCode();
                hashCode = (hashCode * 397) ^ TotalWithoutVatHc.GetHashCode();
                hashCode = (hashCode * 397) ^ TotalWithVat.GetHashCode();
                hashCode = (hashCode * 397) ^ TotalWithVatHc.GetHashCode();
                hashCode = (hashCode * 397) ^ ConstantSymbolId;
                hashCode = (hashCode * 397) ^ (Swift != null ? Swift.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Iban != null ? Iban.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (AccountNumber != null ? AccountNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (BankName != null ? BankName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (BankNumberCode != null ? BankNumberCode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ BankId;
                hashCode = (hashCode * 397) ^ PaymentOptionId;
                hashCode = (hashCode * 397) ^ (Note != null ? Note.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (LanguageCode != null ? LanguageCode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ItemsTextSuffix != null ? ItemsTextSuffix.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ItemsTextPrefix != null ? ItemsTextPrefix.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ReportColorValue != null ? ReportColorValue.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Fields are compared in the same order they are hashed. Nested models go through
        /// object.Equals and so through their own overrides, decimals use ==, strings compare
        /// ordinally, and the purchaser and item list compare by reference. Any new field must be
        /// added here and to GetHashCode together.
        /// </summary>
        protected bool Equals(IssuedInvoiceDTO other)
        {
            return Equals(purchaser, other.purchaser) && dateOfIssue.Equals(other.dateOfIssue) &&
                   dateOfMaturity.Equals(other.dateOfMaturity) && dateOfTaxing.Equals(other.dateOfTaxing) &&
                   dateOfPayment.Equals(other.dateOfPayment) && Equals(currency, other.currency) &&
                   Equals(paymentOption, other.paymentOption) && exchangeRateAmount == other.exchangeRateAmount &&
                   exchangeRate == other.exchangeRate && Equals(issuedInvoiceItems, other.issuedInvoiceItems) &&
                   string.Equals(description, other.description) && string.Equals(variableSymbol, other.variableSymbol) &&
                   Equals(constantSymbol, other.constantSymbol) && string.Equals(orderNumber, other.orderNumber) &&
                   exported == other.exported && isVisible.Equals(other.isVisible) && Id == other.Id &&
                   string.Equals(DocumentNumber, other.DocumentNumber) && DocumentSerialNumber == other.DocumentSerialNumber &&
                   DiscountPercentage == other.DiscountPercentage && CurrencyId == other.CurrencyId &&
                   PurchaserId == other.PurchaserId && TotalVat == other.TotalVat && TotalVatHc == other.TotalVatHc &&
                   TotalWithoutVat == other.TotalWithoutVat && TotalWithoutVatHc == other.TotalWithoutVatHc &&
                   TotalWithVat == other.TotalWithVat && TotalWithVatHc == other.TotalWithVatHc &&
                   ConstantSymbolId == other.ConstantSymbolId && string.Equals(Swift, other.Swift) &&
                   string.Equals(Iban, other.Iban) && string.Equals(AccountNumber, other.AccountNumber) &&
                   string.Equals(BankName, other.BankName) && string.Equals(BankNumberCode, other.BankNumberCode) &&
                   BankId == other.BankId && PaymentOptionId == other.PaymentOptionId && string.Equals(Note, other.Note) &&
                   string.Equals(LanguageCode, other.LanguageCode) && string.Equals(ItemsTextSuffix, other.ItemsTextSuffix) &&
                   string.Equals(ItemsTextPrefix, other.ItemsTextPrefix) &&
                   string.Equals(ReportColorValue, other.ReportColorValue);
        }
    }
}
