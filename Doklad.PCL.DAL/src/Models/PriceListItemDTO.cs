/*
 * Represents one price list item as a bindable object whose setters store the new value and report
 * the property name through NotifyBase. Name, Code, Unit, Currency, Price and Amount also pass the
 * previous value. Related records appear both as integer ids and as nested objects, and each of a
 * pair is set independently. Equality and hashing cover every field and id.
 */
using System;
using Doklad.PCL.DAL.Models.Interfaces;

namespace Doklad.PCL.DAL.Models
{
	public class PriceListItemDTO : NotifyBase, IBaseDTO
	{
		private string name;
		private string code;
		private string unit;
		private CurrencyDTO currency;
		private decimal price;
		private VatRateTypeDTO vatRateTypeCls;
		private PriceTypeDTO priceTypeCls;
		private decimal amount;

		/// <summary>
		/// Id and the other integer id properties are plain auto-properties and raise no change
		/// notification.
		/// </summary>
		public int Id { get; set; }

		public string Name
		{
			get => name;
			set
			{
				// The old value is captured before assignment so the notification can carry it;
				// the setter raises even when the value is unchanged.
				var old = name;
				name = value;
				OnPropertyChanged(nameof(Name), old);
			}
		}

		public string Code
		{
			get => code;
			set
			{
				var old = code;
				code = value;
				OnPropertyChanged(nameof(Code), old);
			}
		}

		public string Unit
		{
			get => unit;
			set
			{
				var old = unit;
				unit = value;
				OnPropertyChanged(nameof(Unit), old);
			}
		}

		public int CurrencyId { get; set; }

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

		public decimal Price
		{
			get => price;

			set
			{
				var old = price;
				price = value;
				OnPropertyChanged(nameof(Price), old);
			}
		}

		public int PriceType { get; set; }

		public PriceTypeDTO PriceTypeCls
		{
			get => priceTypeCls;
			
			set
			{
				// PriceTypeCls and VatRateTypeCls report only the property name, with no previous
				// value.
				priceTypeCls = value;
				OnPropertyChanged(nameof(PriceTypeCls));
			}
		}

		public int VatRateType { get; set; }

		public VatRateTypeDTO VatRateTypeCls
		{
			get => vatRateTypeCls;

			set
			{
				vatRateTypeCls = value;
				OnPropertyChanged(nameof(VatRateTypeCls));
			}
		}

		public decimal Amount
		{
			get => amount;

			set
			{
				var old = amount;
				amount = value;
				OnPropertyChanged(nameof(Amount), old);
			}
		}

		/// <summary>
		/// Hashes the backing fields, matching Equals field for field; since all of them are
		/// mutable, changing any property after the item is used as a hash key makes it unfindable
		/// there.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = (name != null ? name.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (code != null ? code.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (unit != null ? unit.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (currency != null ? currency.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ price.GetHashCode();
				hashCode = (hashCode * 397) ^ (vatRateTypeCls != null ? vatRateTypeCls.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (priceTypeCls != null ? priceTypeCls.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ amount.GetHashCode();
				hashCode = (hashCode * 397) ^ Id;
				hashCode = (hashCode * 397) ^ CurrencyId;
				hashCode = (hashCode * 397) ^ PriceType;
				hashCode = (hashCode * 397) ^ VatRateType;
				return hashCode;
			}
		}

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

			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((PriceListItemDTO)obj);
		}

		protected bool Equals(PriceListItemDTO other)
		{
			// Nested objects compare with the null-safe static object.Equals; decimals use ==, so
			// 1.0m and 1.00m count as equal.
			return string.Equals(name, other.name) && string.Equals(code, other.code) &&
			       string.Equals(unit, other.unit) && Equals(currency, other.currency) && price == other.price &&
			       Equals(vatRateTypeCls, other.vatRateTypeCls) && Equals(priceTypeCls, other.priceTypeCls) &&
			       amount == other.amount && Id == other.Id && CurrencyId == other.CurrencyId &&
			       PriceType == other.PriceType && VatRateType == other.VatRateType;
		}
	}
}
