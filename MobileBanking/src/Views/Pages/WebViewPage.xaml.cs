/*
 * Hosts a web view and exposes a GoHomeCommand that follows the command of the same name on the
 * page's BindingContext. The back button first steps back through the web view's history, and only
 * when none is left does the page's default back handling run.
 */
using System.Runtime.CompilerServices;
using MobileBanking.Converters;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public static BindableProperty GoHomeCommandProperty = BindableProperty.Create(
            propertyName: nameof(GoHomeCommand),
            returnType: typeof(DelegateCommand),
            declaringType: typeof(WebViewPage),
            defaultValue: default(DelegateCommand),
            defaultBindingMode: BindingMode.OneWay);

        public DelegateCommand GoHomeCommand
        {
            get => (DelegateCommand)GetValue(GoHomeCommandProperty);
            set => SetValue(GoHomeCommandProperty, value);
        }

        public WebViewPage()
        {
            InitializeComponent();

            // Binding to the BindingContext path keeps GoHomeCommand in step with the view model's
            // command whenever the context changes.
            this.SetBinding(GoHomeCommandProperty, nameof(GoHomeCommand));
        }

        protected override bool OnBackButtonPressed()
        {
            // If web view has pages to go back on, go back instead of navigating back
            if (_webView.CanGoBack)
            {
                _webView.GoBack();
                // Inform caller that back has been handled
                return true;
            }

            // With no web history left, the page's normal back handling decides the result.
            return base.OnBackButtonPressed();
        }
    }
}
