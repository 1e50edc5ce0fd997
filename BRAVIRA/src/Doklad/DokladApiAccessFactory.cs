/*
 * Resolves a REST API access object from the shared container, passing the given authorization in
 * as a constructor argument, and returns that same object from an async getter.
 */
using System.Threading.Tasks;
using BRAVIRA.Doklad.Interfaces;
using BRAVIRA.RESTApi;
using BRAVIRA.RESTApi.Authorization;

namespace BRAVIRA.Doklad
{
    public class DokladApiAccessFactory
    {
        public IRestApiAccess RestClient { get; set; }

        public DokladApiAccessFactory(IApiAuthorization apiAuthorization)
        {
            this.RestClient = Bootstrapper.Container.Resolve<IRestApiAccess>(new { apiAuthorization = apiAuthorization });
        }

        /// <summary>
        /// Does no setup and awaits nothing; it returns the instance resolved in the constructor as
        /// an already-completed task.
        /// </summary>
        public async Task<IRestApiAccess> GetInitializedRestApiClient()
        {
            return this.RestClient;
        }
    }
}
