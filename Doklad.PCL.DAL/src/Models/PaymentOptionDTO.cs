/*
 * Describes one payment option and maps its short code to a localized display name. It also gives
 * value equality over all six stored properties, so two instances with identical fields compare
 * and hash alike.
 */
using System;
using Doklad.PCL.Shared;
using Doklad.PCL.Shared.Resources;

namespace Doklad.PCL.DAL.Models
{
	public class PaymentOptionDTO
	{
		public int Id { get; set; }

		public string Code { get; set; }

		public string Name { get; set; }

		public DateTime DateLastChange { get; set; }

		public bool IsDefault { get; set; }

		public bool IsRounded { get; set; }

		/// <summary>
		/// Known codes get a localized resource string; any other code, including null, falls
		/// through the switch and returns the stored Name.
		/// </summary>
		public string TranslatedName
		{
			get
			{
				switch (Code)
				{
					case "B":
						return SharedResources.PaymentOption_BankTransfer;
					case "P":
						return SharedResources.PaymentOption_CreditCard;
					case "H":
						return SharedResources.PaymentOption_Cash;
					case "D":
						return SharedResources.PaymentOption_CashOnDelivery;
					case "Z":
						return SharedResources.PaymentOption_Credit;
					case "ZF":
						return SharedResources.PaymentOption_Proforma;
				}

				return Name;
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

			// Requires an exact runtime type match, so a subclass instance never equals a base
			// instance.
			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((PaymentOptionDTO)obj);
		}

		/// <summary>
		/// Folds every field used by Equals with multiply-by-397 and XOR; unchecked lets the
		/// product wrap instead of throwing on overflow.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = Id;
				hashCode = (hashCode * 397) ^ (Code != null ? Code.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ DateLastChange.GetHashCode();
				hashCode = (hashCode * 397) ^ IsDefault.GetHashCode();
				hashCode = (hashCode * 397) ^ IsRounded.GetHashCode();
				return hashCode;
			}
		}

		protected bool Equals(PaymentOptionDTO other)
		{
			return Id == other.Id && string.Equals(Code, other.Code) && string.Equals(Name, other.Name) &&
			       DateLastChange.Equals(other.DateLastChange) && IsDefault.Equals(other.IsDefault) &&
			       IsRounded.Equals(other.IsRounded);
		}
	}
}
