/*
 * Contract for models identified by a settable integer Id.
 */
namespace Doklad.PCL.DAL.Models.Interfaces
{
    public interface IBaseDTO
    {
        int Id { get; set; }
    }
}
