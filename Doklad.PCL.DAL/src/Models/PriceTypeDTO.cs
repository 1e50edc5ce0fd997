/*
 * Holds a price type's id and name with value equality: two instances match when both Id and Name
 * are equal, and the hash combines the same two fields.
 */
namespace Doklad.PCL.DAL.Models
{
	public class PriceTypeDTO
	{
		public int Id { get; set; }

		public string Name { get; set; }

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

			return Equals((PriceTypeDTO)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (Id * 397) ^ (Name != null ? Name.GetHashCode() : 0);
			}
		}

		protected bool Equals(PriceTypeDTO other)
		{
			return Id == other.Id && string.Equals(Name, other.Name);
		}
	}
}
