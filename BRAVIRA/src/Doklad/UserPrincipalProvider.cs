/*
 * Keeps the current user in a static ThreadLocal shared by all instances, so a principal set on
 * one thread is not seen on another, including by code that resumes on a different thread after an
 * await.
 */
using System.Threading;
using BRAVIRA.Doklad.Interfaces;
using Doklad.PCL.DAL.Models;

namespace BRAVIRA.Doklad
{
    public class UserPrincipalProvider : IUserPrincipalProvider
    {
        private static readonly ThreadLocal<UserDTO> Local = new ThreadLocal<UserDTO>();

        public void CreateUserPrincipal(string username, string password)
        {
            Local.Value = new UserDTO { Username = username, Password = password };
        }

        public void SetUserPrincipal(UserDTO user)
        {
            Local.Value = user;
        }

        public UserDTO GetCurrentUserPrincipal()
        {
            // Returns null if nothing was set on this thread.
            return Local.Value;
        }
    }
}
