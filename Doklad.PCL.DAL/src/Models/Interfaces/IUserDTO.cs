/*
 * Contract for models holding username and password strings.
 */
namespace Doklad.PCL.DAL.Models.Interfaces
{
    public interface IUserDTO
    {
        string Username { get; set; }
        string Password { get; set; }
    }
}
