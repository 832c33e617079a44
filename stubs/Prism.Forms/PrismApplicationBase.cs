// Stand-in for Prism.Forms: the application base that fills the container, wires view models and starts navigation.
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>Registers the platform's own types (called before the app's).</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase(IPlatformInitializer platformInitializer = null)
        {
            var container = CreateContainerExtension();
            Container = container;
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterInstance(typeof(IContainerRegistry), container);
            container.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            container.RegisterInstance(typeof(Application), this);
            platformInitializer?.RegisterTypes(container);
            RegisterTypes(container);
            ViewModelLocator.Factory = (view, type) => view is Page page
                ? container.Resolve(type, (typeof(INavigationService), new PageNavigationService(container, page)))
                : container.Resolve(type);
            NavigationService = new PageNavigationService(container, null);
            OnInitialized();
        }

        public IContainerProvider Container { get; }

        /// <summary>Navigates from the page shown.</summary>
        protected INavigationService NavigationService { get; }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
