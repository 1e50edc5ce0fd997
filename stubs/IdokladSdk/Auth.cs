/*
 * Part of the stand-in for the invoicing service's SDK (see ApiExplorer.cs). Sign-in is a plain
 * stand-in: the auth classes accept what they are given, and the sign-in address is the redirect
 * address itself with a new code, so the sign-in window reaches its callback at once.
 */
using System;

namespace IdokladSdk.Clients.Auth
{
    public interface IAuth
    {
    }

    public class ClientCredentialAuth : IAuth
    {
        public ClientCredentialAuth(string clientId, string clientSecret)
        {
        }
    }

    public class AuthorizationCodeAuth : IAuth
    {
        public AuthorizationCodeAuth(string clientId, string clientSecret, string code, string redirectUri)
        {
        }

        public static string GetClientAuthenticationUrl(string clientId, string redirectUri, string scope)
        {
            return redirectUri + "?code=" + Guid.NewGuid().ToString("N");
        }
    }
}
