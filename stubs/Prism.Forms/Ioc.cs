// Stand-in for Prism.Forms: the container contracts and their generic helpers.
using System;
using System.Collections.Generic;
using Prism.Navigation;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);
        IContainerRegistry RegisterSingleton(Type from, Type to);
        IContainerRegistry Register(Type from, Type to);
        IContainerRegistry Register(Type from, Type to, string name);
    }

    public interface IContainerProvider
    {
        /// <summary>Resolves a type; the given instances stand for parameters of their types.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
        object Resolve(Type type, string name);
    }

    public interface IContainerExtension : IContainerRegistry, IContainerProvider { }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry registry, TInterface instance) => registry.RegisterInstance(typeof(TInterface), instance);
        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) => registry.RegisterSingleton(typeof(T), typeof(T));
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.Register(typeof(TFrom), typeof(TTo));

        /// <summary>Registers a page under a name (its type name when none is given) for navigation.</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null)
        {
            name = name ?? typeof(TView).Name;
            PageNavigationRegistry.Register(name, typeof(TView));
            return registry.Register(typeof(object), typeof(TView), name);
        }
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
    }
}

namespace Prism.Navigation
{
    /// <summary>Navigation names and the page types they stand for.</summary>
    public static class PageNavigationRegistry
    {
        static readonly Dictionary<string, Type> pages = new Dictionary<string, Type>();

        public static void Register(string name, Type pageType) { lock (pages) pages[name] = pageType; }

        public static Type GetPageType(string name) { lock (pages) return pages.TryGetValue(name, out var type) ? type : null; }
    }
}
