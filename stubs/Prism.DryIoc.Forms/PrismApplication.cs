// Stand-in for Prism.DryIoc.Forms: PrismApplication with a small reflection-based container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Ioc;
using Prism.Navigation;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer platformInitializer = null) : base(platformInitializer) { }

        protected override IContainerExtension CreateContainerExtension() => new DryIocContainerExtension();
    }

    /// <summary>
    /// Instances, singletons (made on first use) and transients by type, optionally named;
    /// an unregistered concrete class is made through its longest constructor whose parameters resolve.
    /// INavigationService resolves to one that navigates from the page shown.
    /// </summary>
    public class DryIocContainerExtension : IContainerExtension
    {
        readonly Dictionary<(Type, string), Func<(Type Type, object Instance)[], object>> _registrations = new Dictionary<(Type, string), Func<(Type, object)[], object>>();

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _registrations[(type, null)] = p => instance;
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            object instance = null;
            var gate = new object();
            _registrations[(from, null)] = p => { lock (gate) return instance ?? (instance = Create(to, p)); };
            return this;
        }

        public IContainerRegistry Register(Type from, Type to) => Register(from, to, null);

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            _registrations[(from, name)] = p => Create(to, p);
            return this;
        }

        public object Resolve(Type type, string name) =>
            _registrations.TryGetValue((type, name), out var make) ? make(new (Type, object)[0]) : throw new InvalidOperationException($"Nothing is registered as {type.Name} named {name}");

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters)
        {
            var given = parameters.FirstOrDefault(p => p.Type == type);
            if (given.Type != null) return given.Instance;
            if (_registrations.TryGetValue((type, null), out var make)) return make(parameters);
            if (type == typeof(INavigationService)) return new PageNavigationService(this, null);
            if (type.IsAbstract || type.IsInterface || type.IsPrimitive || type == typeof(string))
                throw new InvalidOperationException($"Nothing is registered as {type.FullName}");
            return Create(type, parameters);
        }

        object Create(Type type, (Type Type, object Instance)[] parameters)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var arguments = new List<object>();
                foreach (var parameter in constructor.GetParameters())
                {
                    if (CanResolve(parameter.ParameterType, parameters)) arguments.Add(Resolve(parameter.ParameterType, parameters));
                    else if (parameter.HasDefaultValue) arguments.Add(parameter.DefaultValue);
                    else break;
                }
                if (arguments.Count == constructor.GetParameters().Length)
                    return constructor.Invoke(arguments.ToArray());
            }
            throw new InvalidOperationException($"No constructor of {type.FullName} can be satisfied");
        }

        bool CanResolve(Type type, (Type Type, object Instance)[] parameters) =>
            parameters.Any(p => p.Type == type) || _registrations.ContainsKey((type, null)) || type == typeof(INavigationService)
            || (type.IsClass && !type.IsAbstract && type != typeof(string) && type.GetConstructors().Length > 0);
    }
}
