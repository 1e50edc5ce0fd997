/*
 * Supplies client-credentials authentication from an id and secret given at construction. Because
 * the properties stay settable, each GetCredentials call reads their current values.
 */
using IdokladSdk.Clients.Auth;

namespace BRAVIRA.RESTApi.Authorization
{
    public class ClientCredentialsApiAuth : IApiAuthorization
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        public ClientCredentialsApiAuth(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public IAuth GetCredentials()
        {
            return new ClientCredentialAuth(ClientId, ClientSecret);
        }
    }
}
