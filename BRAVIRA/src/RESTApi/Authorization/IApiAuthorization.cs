/*
 * Lets RestApiAccess get SDK credentials without knowing which grant supplies them.
 */
using IdokladSdk.Clients.Auth;

namespace BRAVIRA.RESTApi.Authorization
{
    public interface IApiAuthorization
    {
        IAuth GetCredentials();
    }
}
