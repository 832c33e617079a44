/*
 * Drives an intermediate page between check photos, holding landscape while photos are taken and
 * resetting the lock afterward. Initialize locks landscape if the device is in portrait and
 * remembers the prior orientation, preferring one passed back in parameters. Each time the page is
 * navigated to, the transition value picks the step. None resets orientation and goes back,
 * TakeBackFromFront switches to the primary color and waits for the user, and any other value
 * opens the photo page.
 */
using System.Threading.Tasks;
using MobileBanking.Helpers;
using MobileBanking.Models;
using Plugin.DeviceOrientation.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class RemoteDepositTransitionPageViewModel : BaseViewModel
    {
        private IDeviceOrientation _deviceOrientation;
        /// <summary>
        /// Orientation sent back when leaving; it is set to Portrait only if Initialize found the
        /// device in portrait, and otherwise keeps its default unless a value arrives in
        /// parameters.
        /// </summary>
        private DeviceOrientations _oldOrientation;
        private INavigationParameters _parameters;
        private Color _backgroundColor;
        private bool _needsInput;
        private DelegateCommand _goNextCommand;

        public RemoteDepositTransitionPageViewModel(INavigationService navigationService, IDeviceOrientation deviceOrientation) : base(navigationService)
        {
            _deviceOrientation = deviceOrientation;
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            BackgroundColor = Color.Black;
            NeedsInput = false;

            if (_deviceOrientation.CurrentOrientation == DeviceOrientations.Portrait)
            {
                _deviceOrientation.LockOrientation(DeviceOrientations.LandscapeLeft, DeviceOrientations.LandscapeRight);

                _oldOrientation = DeviceOrientations.Portrait;
            }

            if (parameters.TryGetValue<DeviceOrientations>("orientation", out var orientation))
            {
                _oldOrientation = orientation;
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Defers the rest of this method so it runs after the current call has returned.
            await Task.Yield();

            var transition = parameters.GetValue<RemoteDepositTransition>("transition");
            
            if (transition == RemoteDepositTransition.None)
            {
                // Large displays get free rotation again, while others are held to portrait.
                if (DeviceHelper.IsLargeDisplay)
                {
                    _deviceOrientation.UnlockOrientation();
                }
                else
                {
                    _deviceOrientation.LockOrientation(DeviceOrientations.Portrait);
                }

                await NavigationService.GoBackAsync(parameters, useModalNavigation: false);
            }
            else if (transition == RemoteDepositTransition.TakeBackFromFront)
            {
                BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
                NeedsInput = true;

                // Kept so GoNextCommand can send these same parameters back, with the orientation
                // added, when the user continues.
                _parameters = parameters;
            }
            else
            {
                await Task.Yield();

                await NavigationService.NavigateAsync(nameof(Views.RemoteDepositPhotoPage), parameters, useModalNavigation: false);
            }
        }

        public Color BackgroundColor { get => _backgroundColor; set => SetProperty(ref _backgroundColor, value); }
        public bool NeedsInput { get => _needsInput; set => SetProperty(ref _needsInput, value); }

        public DelegateCommand GoNextCommand => _goNextCommand ?? (_goNextCommand = new DelegateCommand(ExecuteGoNextCommand));

        void ExecuteGoNextCommand()
        {
            _parameters.Add("orientation", _oldOrientation);

            NavigationService.GoBackAsync(_parameters, useModalNavigation: false);
        }
    }
}
