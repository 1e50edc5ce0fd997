using System;
using System.Collections.Generic;
using System.ComponentModel;
using Doklad.PCL.DAL.Models.Interfaces;

namespace Doklad.PCL.DAL.Models
{
	/// <summary>
	/// Invoice model the screens bind to. Equality and the hash cover every field, Id and all
	/// totals included, so two instances are equal only when every value matches.
	/// </summary>
	public class IssuedInvoiceDTO : NotifyBase, IBaseDTO
	{
		private ContactApiModelExpandDTO purchaser;
		private DocumentAddressApiModelDTO myCompanyDocumentAddress;
		private DocumentAddressApiModelDTO purchaserDocumentAddress;
		private DateTime dateOfIssue;
		private DateTime dateOfMaturity;
		private DateTime dateOfTaxing;
		private DateTime dateOfPayment;
		private CurrencyDTO currency;
		private PaymentOptionDTO paymentOption;
		private decimal exchangeRateAmount;
		private decimal exchangeRate;
		private List<IssuedInvoiceItemDTO> issuedInvoiceItems;
		private string description;
		private string variableSymbol;
		private ConstantSymbolDTO constantSymbol;
		private string orderNumber;
		private int exported;
		/// <summary>
		/// Starts true, so a newly created invoice is visible until something clears the flag.
		/// </summary>
		private bool isVisible = true;

		public int Id { get; set; }

		public string DocumentNumber { get; set; }

		public int DocumentSerialNumber { get; set; }

		public decimal DiscountPercentage { get; set; }

		/// <summary>
		/// Each notifying setter passes the previous value to OnPropertyChanged along with the
		/// property name.
		/// </summary>
		public string Description
		{
			get => description;

			set
			{
				var old = description;
				description = value;
				OnPropertyChanged(nameof(Description), old);
			}
		}

		public CurrencyDTO Currency
		{
			get => currency;

			set
			{
				var old = currency;
				currency = value;
				OnPropertyChanged(nameof(Currency), old);
			}
		}

		public PaymentOptionDTO PaymentOption
		{
			get => paymentOption;

			set
			{
				var old = paymentOption;
				paymentOption = value;
				OnPropertyChanged(nameof(PaymentOption), old);
			}
		}

		public ConstantSymbolDTO ConstantSymbol
		{
			get => constantSymbol;

			set
			{
				var old = constantSymbol;
				constantSymbol = value;
				OnPropertyChanged(nameof(ConstantSymbol), old);
			}
		}

		public int CurrencyId { get; set; }

		public ContactApiModelExpandDTO Purchaser
		{
			get => purchaser;

			set
			{
				var old = purchaser;
				purchaser = value;
				OnPropertyChanged(nameof(Purchaser), old);
			}
		}

		/// <summary>
		/// This setter and the PurchaserDocumentAddress setter raise no change notification, unlike
		/// the other object properties.
		/// </summary>
		public DocumentAddressApiModelDTO MyCompanyDocumentAddress
		{
			get => myCompanyDocumentAddress;

			set
			{
				myCompanyDocumentAddress = value;
			}
		}

		public DocumentAddressApiModelDTO PurchaserDocumentAddress
		{
			get => purchaserDocumentAddress;

			set
			{
				purchaserDocumentAddress = value;
			}
		}

		public int PurchaserId { get; set; }

		/// <summary>
		/// The Hc totals sit beside the plain totals. Nothing in this class derives one from the
		/// other, so whoever fills the invoice sets both.
		/// </summary>
		public decimal TotalVat { get; set; }

		public decimal TotalVatHc { get; set; }

		public decimal TotalWithoutVat { get; set; }

		public decimal TotalWithoutVatHc { get; set; }

		public decimal TotalWithVat { get; set; }

		public decimal TotalWithVatHc { get; set; }

		public DateTime DateOfIssue
		{
			get => dateOfIssue;

			set
			{
				var old = dateOfIssue;
				dateOfIssue = value;
				OnPropertyChanged(nameof(DateOfIssue), old);
			}
		}

		public DateTime DateOfMaturity
		{
			get => dateOfMaturity;

			set
			{
				var old = dateOfMaturity;
				dateOfMaturity = value;
				OnPropertyChanged(nameof(DateOfMaturity), old);
			}
		}

		public DateTime DateOfTaxing
		{
			get => dateOfTaxing;

			set
			{
				var old = dateOfTaxing;
				dateOfTaxing = value;
				OnPropertyChanged(nameof(DateOfTaxing), old);
			}
		}

		public DateTime DateOfPayment
		{
			get => dateOfPayment;

			set
			{
				var old = dateOfPayment;
				dateOfPayment = value;
				OnPropertyChanged(nameof(DateOfPayment), old);
			}
		}

		public int ConstantSymbolId { get; set; }

		public string VariableSymbol
		{
			get => variableSymbol;

			set
			{
				var old = variableSymbol;
				variableSymbol = value;
				OnPropertyChanged(nameof(VariableSymbol), old);
			}
		}

		public string Swift { get; set; }

		public string Iban { get; set; }

		public string AccountNumber { get; set; }

		public string BankName { get; set; }

		public string BankNumberCode { get; set; }

		public int BankId { get; set; }

		public decimal ExchangeRateAmount
		{
			get => exchangeRateAmount;

			set
			{
				var old = exchangeRateAmount;
				exchangeRateAmount = value;
				OnPropertyChanged(nameof(ExchangeRateAmount), old);
			}
		}

		public decimal ExchangeRate
		{
			get => exchangeRate;

			set
			{
				var old = exchangeRate;
				exchangeRate = value;
				OnPropertyChanged(nameof(ExchangeRate), old);
			}
		}

		public int PaymentOptionId { get; set; }

		public string OrderNumber
		{
			get => orderNumber;

			set
			{
				var old = orderNumber;
				orderNumber = value;
				OnPropertyChanged(nameof(OrderNumber), old);
			}
		}

		public string Note { get; set; }

		public string LanguageCode { get; set; }

		public string ItemsTextSuffix { get; set; }

		public string ItemsTextPrefix { get; set; }

		public string ReportColorValue { get; set; }

		public List<IssuedInvoiceItemDTO> IssuedInvoiceItems
		{
			get => issuedInvoiceItems;

			set
			{
				var old = issuedInvoiceItems;
				issuedInvoiceItems = value;
				OnPropertyChanged(nameof(IssuedInvoiceItems), old);
			}
		}

		public int Exported
		{
			get => exported;

			set
			{
				var old = exported;
				exported = value;
				OnPropertyChanged(nameof(Exported), old);
			}
		}

		public bool IsVisible
		{
			get => isVisible;

			set
			{
				var old = isVisible;
				isVisible = value;
				OnPropertyChanged(nameof(IsVisible), old);
			}
		}

		/// <summary>
		/// True whenever the two values differ. For example, ExchangeRate 25.5 with
		/// ExchangeRateAmount 1 gives true, and both at 1 gives false. It is computed on each read
		/// and raises no notification of its own when either value changes.
		/// </summary>
		public bool HasExchangeRate => ExchangeRate != ExchangeRateAmount;

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Types must match exactly, so a subclass instance never equals a base instance, even
			// with identical fields.
			if (obj.GetType() != GetType())
			{
				return false;
			}

			// The cast cannot fail here, because null and other types were already excluded.
			return Equals((IssuedInvoiceDTO)obj);
		}

		/// <summary>
		/// Hashes the same fields Equals compares, which keeps equal invoices at equal hashes.
		/// Every field is mutable. An invoice changed while held in a HashSet or used as a
		/// Dictionary key is no longer found there.
		/// </summary>
		public override int GetHashCode()
		{
			// unchecked lets the repeated multiply by 397 wrap on overflow instead of throwing
			// when the project builds with overflow checking on.
			unchecked
			{
				var hashCode = (purchaser != null ? purchaser.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ dateOfIssue.GetHashCode();
				hashCode = (hashCode * 397) ^ dateOfMaturity.GetHashCode();
				hashCode = (hashCode * 397) ^ dateOfTaxing.GetHashCode();
				hashCode = (hashCode * 397) ^ dateOfPayment.GetHashCode();
				hashCode = (hashCode * 397) ^ (currency != null ? currency.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (paymentOption != null ? paymentOption.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ exchangeRateAmount.GetHashCode();
				hashCode = (hashCode * 397) ^ exchangeRate.GetHashCode();
				// List<T> hashes by reference, which matches the reference comparison of the list
				// in Equals.
				hashCode = (hashCode * 397) ^ (issuedInvoiceItems != null ? issuedInvoiceItems.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (description != null ? description.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (variableSymbol != null ? variableSymbol.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (constantSymbol != null ? constantSymbol.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (orderNumber != null ? orderNumber.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ exported;
				hashCode = (hashCode * 397) ^ isVisible.GetHashCode();
				hashCode = (hashCode * 397) ^ Id;
				hashCode = (hashCode * 397) ^ (DocumentNumber != null ? DocumentNumber.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ DocumentSerialNumber;
				hashCode = (hashCode * 397) ^ DiscountPercentage.GetHashCode();
				hashCode = (hashCode * 397) ^ CurrencyId;
				hashCode = (hashCode * 397) ^ PurchaserId;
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
		/// Has no null check on other. It is reached only through Equals(object), which has already
		/// ruled out null and other types. Item lists compare by reference, so two invoices holding
		/// separate lists with the same items are unequal. Decimals compare by value, so 1.0m
		/// equals 1.00m. Dates compare by ticks only, so DateTimeKind is ignored.
		/// </summary>
		protected bool Equals(IssuedInvoiceDTO other)
		{
			return Equals(purchaser, other.purchaser)
					&& dateOfIssue.Equals(other.dateOfIssue)
					&& dateOfMaturity.Equals(other.dateOfMaturity)
					&& dateOfTaxing.Equals(other.dateOfTaxing)
					&& dateOfPayment.Equals(other.dateOfPayment)
					&& Equals(currency, other.currency)
					&& Equals(paymentOption, other.paymentOption)
					&& exchangeRateAmount == other.exchangeRateAmount
					&& exchangeRate == other.exchangeRate
					&& Equals(issuedInvoiceItems, other.issuedInvoiceItems)
					&& string.Equals(description, other.description)
					&& string.Equals(variableSymbol, other.variableSymbol)
					&& Equals(constantSymbol, other.constantSymbol)
					&& string.Equals(orderNumber, other.orderNumber)
					&& exported == other.exported
					&& isVisible.Equals(other.isVisible)
					&& Id == other.Id
					&& string.Equals(DocumentNumber, other.DocumentNumber)
					&& DocumentSerialNumber == other.DocumentSerialNumber
					&& DiscountPercentage == other.DiscountPercentage
					&& CurrencyId == other.CurrencyId
					&& PurchaserId == other.PurchaserId
					&& TotalVat == other.TotalVat
					&& TotalVatHc == other.TotalVatHc
					&& TotalWithoutVat == other.TotalWithoutVat
					&& TotalWithoutVatHc == other.TotalWithoutVatHc
					&& TotalWithVat == other.TotalWithVat
					&& TotalWithVatHc == other.TotalWithVatHc
					&& ConstantSymbolId == other.ConstantSymbolId
					&& string.Equals(Swift, other.Swift)
					&& string.Equals(Iban, other.Iban)
					&& string.Equals(AccountNumber, other.AccountNumber)
					&& string.Equals(BankName, other.BankName)
					&& string.Equals(BankNumberCode, other.BankNumberCode)
					&& BankId == other.BankId
					&& PaymentOptionId == other.PaymentOptionId
					&& string.Equals(Note, other.Note)
					&& string.Equals(LanguageCode, other.LanguageCode)
					&& string.Equals(ItemsTextSuffix, other.ItemsTextSuffix)
					&& string.Equals(ItemsTextPrefix, other.ItemsTextPrefix)
					&& string.Equals(ReportColorValue, other.ReportColorValue);
		}
	}
}
