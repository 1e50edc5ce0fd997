/*
 * Holds OAuth client identifiers and secrets, plus the callback address used with the
 * authorization-code grant.
 */
namespace BRAVIRA.RESTApi
{
    public static class ApiContants
    {
        /// <summary>
        /// The testing values sit in a nested class, and AuthorizationCodeApiAuth reads only the
        /// top-level production ones.
        /// </summary>
        public static class TestingEnviroment
        {
           public const string iDoklad2PohodaClientId = "YOUR_TEST_CLIENT_ID";
           public const string iDoklad2PohodaClientSecret = "YOUR_TEST_CLIENT_SECRET";
        }

        //production data
        public const string iDoklad2PohodaClientId = "YOUR_CLIENT_ID";
        public const string iDoklad2PohodaClientSecret = "YOUR_CLIENT_SECRET";
        public const string CallbackUrl = "https://www.invoice-export.example/oauth2/callback";
    }
}
