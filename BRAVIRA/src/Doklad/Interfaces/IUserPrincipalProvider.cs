/*
 * Contract for creating, reading and replacing the current user principal, held as a UserDTO.
 */
using Doklad.PCL.DAL.Models;

namespace BRAVIRA.Doklad.Interfaces
{
    public interface IUserPrincipalProvider
    {

        void CreateUserPrincipal(string username, string password);

        UserDTO GetCurrentUserPrincipal();

        void SetUserPrincipal(UserDTO user);
    }
}
