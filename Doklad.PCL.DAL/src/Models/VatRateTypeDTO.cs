/*
 * Describes one VAT rate for a country with its validity period and maps the numeric rate kind to
 * a localized label. It also defines value equality over every stored property, including the
 * nested Country.
 */
using System;
using Doklad.PCL.Shared;
using Doklad.PCL.Shared.Resources;

namespace Doklad.PCL.DAL.Models
{
	public class VatRateTypeDTO
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public int CountryId { get; set; }

		public CountryDTO Country { get; set; }

		public DateTime DateLastChange { get; set; }

		public DateTime DateValidityFrom { get; set; }

		public DateTime DateValidityTo { get; set; }

		public decimal Rate { get; set; }

		public int RateType { get; set; }

		public string LocalizedName {
			get
			{
				// RateType 0 and 3 map to the two reduced-rate labels, 1 to the basic rate and 2
				// to the zero rate; any other number also shows the zero-rate label.
				switch (RateType)
				{
					case 0:
						return SharedResources.VatRateReduced1Rate;
					case 1:
						return SharedResources.VatRateBasicRate;
					case 2:
						return SharedResources.VatRateZeroRate;
					case 3:
						return SharedResources.VatRateReduced2Rate;
					default:
						return SharedResources.VatRateZeroRate;
				}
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

			return Equals((VatRateTypeDTO)obj);
		}

		/// <summary>
		/// Uses the same 397 multiply-and-XOR fold as the other DTOs; the dates and Rate use their
		/// own hash codes, and a null Country contributes zero.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = Id;
				hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ CountryId;
				hashCode = (hashCode * 397) ^ (Country != null ? Country.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ DateLastChange.GetHashCode();
				hashCode = (hashCode * 397) ^ DateValidityFrom.GetHashCode();
				hashCode = (hashCode * 397) ^ DateValidityTo.GetHashCode();
				hashCode = (hashCode * 397) ^ Rate.GetHashCode();
				hashCode = (hashCode * 397) ^ RateType;
				return hashCode;
			}
		}

		protected bool Equals(VatRateTypeDTO other)
		{
			// Rate uses decimal ==, so 21m and 21.00m count as equal even though their scale
			// differs.
			return Id == other.Id && string.Equals(Name, other.Name) && CountryId == other.CountryId
					&& Equals(Country, other.Country)
					&& DateLastChange.Equals(other.DateLastChange)
					&& DateValidityFrom.Equals(other.DateValidityFrom)
					&& DateValidityTo.Equals(other.DateValidityTo)
					&& Rate == other.Rate
					&& RateType == other.RateType;
		}
	}
}
