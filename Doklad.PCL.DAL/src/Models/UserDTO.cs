using Doklad.PCL.DAL.Models.Interfaces;

namespace Doklad.PCL.DAL.Models
{
    /// <summary>
    /// The user principal kept per thread by the user principal provider.
    /// </summary>
    public class UserDTO : IUserDTO
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
