/*
 * Builds authorization-code credentials from the production client constants and a code kept per
 * thread.
 */
using System.Threading;
using IdokladSdk.Clients.Auth;

namespace BRAVIRA.RESTApi.Authorization
{
    public class AuthorizationCodeApiAuth : IApiAuthorization
    {
        public IAuth GetCredentials()
        {
            // The code must already be stored in this thread's "Code" slot. If the slot is empty,
            // GetData gives null and ToString then throws.
            var code = Thread.GetData(Thread.GetNamedDataSlot("Code"));
            return new AuthorizationCodeAuth(ApiContants.iDoklad2PohodaClientId, ApiContants.iDoklad2PohodaClientSecret, code.ToString(), ApiContants.CallbackUrl);
        }
    }
}
