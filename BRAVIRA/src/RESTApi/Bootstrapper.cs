/*
 * The static constructor sets up one static Windsor container the first time Bootstrapper is used.
 * It configures the maps first, then enables typed factories and registers the REST access
 * component with its interceptor.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace BRAVIRA.RESTApi
{
    public static class Bootstrapper
    {
        public static readonly IWindsorContainer Container = new WindsorContainer();

        static Bootstrapper()
        {
            // The maps must stand before any client maps a response.
            MapperConfiguration.Configure();
            Container.AddFacility<TypedFactoryFacility>();
            Container.Register(Component.For<RestApiInterceptor>().LifestyleSingleton());
            // Transient, so each Resolve builds a new RestApiAccess with its own arguments, while
            // every instance shares the one singleton interceptor.
            Container.Register(Component.For<IRestApiAccess>().ImplementedBy(typeof(RestApiAccess)).Interceptors<RestApiInterceptor>().LifestyleTransient());
        }
    }
}
