/*
 * Registrations map each requested type to how it is built. Resolve looks one up, and Construct
 * picks a constructor by reflection and fills its registered parameters by calling Resolve again,
 * so one call builds a whole dependency graph. Singletons are created lazily on their first
 * Resolve, under a lock on their registration.
 */
namespace WeldeRio.TinyIoC
{
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// A small container: an interface (or any type) registered to an implementation type or to
    /// an instance gives one instance; a concrete type registered as itself gives a new instance
    /// on each Resolve. Constructors are injected from the registrations, the greediest
    /// constructor whose parameters can all be resolved winning.
    /// </summary>
    public sealed class TinyIoCContainer
    {
        private readonly SafeDictionary<Type, Registration> _registrations = new SafeDictionary<Type, Registration>();

        public void Register<TRegister, TImplementation>()
            where TRegister : class
            where TImplementation : class, TRegister
        {
            // Marked singleton with no instance yet, so the first Resolve constructs
            // TImplementation and later ones return that same object.
            _registrations[typeof(TRegister)] = new Registration(typeof(TImplementation), true);
        }

        public void Register<TRegister>(TRegister instance) where TRegister : class
        {
            // Created is already set, so Resolve hands back the given instance as it is and never
            // runs Construct for this type.
            _registrations[typeof(TRegister)] = new Registration(typeof(TRegister), true) { Instance = instance, Created = true };
        }

        public void Register<TRegister>() where TRegister : class
        {
            // Not a singleton, so each Resolve constructs a new TRegister.
            _registrations[typeof(TRegister)] = new Registration(typeof(TRegister), false);
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type resolveType)
        {
            // Only registered types resolve; an unregistered concrete type is not built on the
            // fly, even if its constructor could be satisfied.
            if (!_registrations.TryGetValue(resolveType, out var registration))
            {
                throw new TinyIoCResolutionException(resolveType);
            }

            if (!registration.Singleton)
            {
                return Construct(registration.ImplementationType);
            }

            // Holding the lock across the Created check and the construction means two threads
            // resolving a singleton for the first time get the same instance.
            lock (registration)
            {
                if (!registration.Created)
                {
                    registration.Instance = Construct(registration.ImplementationType);
                    registration.Created = true;
                }

                return registration.Instance;
            }
        }

        /// <summary>
        /// A parameter counts as satisfiable if its type is registered or it has a default value;
        /// this does not check whether resolving that type would itself succeed.
        /// </summary>
        private bool CanResolve(ParameterInfo parameter)
            => _registrations.TryGetValue(parameter.ParameterType, out _) || parameter.HasDefaultValue;

        private object Construct(Type implementationType)
        {
            // Example: with constructors (), (IAnalyticsService) and (IAnalyticsService,
            // INavigationService) and only IAnalyticsService registered, the third is dropped and
            // the second wins with one parameter. OrderByDescending is stable, so constructors of
            // equal length keep reflection's order.
            var constructor = implementationType.GetTypeInfo().DeclaredConstructors
                .Where(c => c.IsPublic && !c.IsStatic && c.GetParameters().All(CanResolve))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();

            if (constructor == null)
            {
                throw new TinyIoCResolutionException(implementationType);
            }

            // Registered parameter types are resolved recursively, singletons included; every
            // other parameter takes its declared default.
            var arguments = constructor.GetParameters()
                .Select(p => _registrations.TryGetValue(p.ParameterType, out _) ? Resolve(p.ParameterType) : p.DefaultValue)
                .ToArray();

            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                // Reports the exception thrown inside the constructor as the inner exception,
                // instead of reflection's wrapper.
                throw new TinyIoCResolutionException(implementationType, ex.InnerException);
            }
        }

        /// <summary>
        /// Created is kept separately from Instance, so a registered null instance still counts as
        /// built.
        /// </summary>
        private sealed class Registration
        {
            public Registration(Type implementationType, bool singleton)
            {
                ImplementationType = implementationType;
                Singleton = singleton;
            }

            public Type ImplementationType { get; }

            public bool Singleton { get; }

            public bool Created { get; set; }

            public object Instance { get; set; }
        }
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type, Exception innerException = null)
            : base("Unable to resolve type: " + type.FullName, innerException)
        {
        }
    }
}
