/*
 * Backs the page that captures one side of a check for remote deposit. Initialize reads the
 * transition passed in navigation to decide front or back, and picks the overlay image and title
 * from it. When the photo command runs, it shows success, waits, and then returns to the previous
 * page. It passes the photo under a side-specific key along with the next transition: a front
 * taken during a front-and-back flow leads to TakeBackFromFront, and anything else leads to None.
 */
using System.Threading.Tasks;
using MobileBanking.Models;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class RemoteDepositPhotoPageViewModel : BaseViewModel
    {
        private RemoteDepositTransition _transition;
        private ImageSource _overlaySource;
        private byte[] _photo;
        private bool _isSuccess;
        private DelegateCommand _photoCommand;

        public RemoteDepositPhotoPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            _transition = parameters.GetValue<RemoteDepositTransition>("transition");

            if (_isFront)
            {
                OverlaySource = ImageSource.FromFile("check_front.png");

                Title = "Front of Check";
            }
            else
            {
                OverlaySource = ImageSource.FromFile("check_back.png");

                Title = "Back of Check";
            }
        }

        /// <summary>
        /// Front for both TakeFrontAndBack and TakeFront; every other transition value, including
        /// TakeBackFromFront, counts as the back side.
        /// </summary>
        private bool _isFront => _transition == RemoteDepositTransition.TakeFrontAndBack || _transition == RemoteDepositTransition.TakeFront;

        public ImageSource OverlaySource { get => _overlaySource; set => SetProperty(ref _overlaySource, value); }
        public byte[] Photo { get => _photo; set => SetProperty(ref _photo, value); }

        public bool IsSuccess { get => _isSuccess; set => SetProperty(ref _isSuccess, value); }

        public DelegateCommand PhotoCommand => _photoCommand ?? (_photoCommand = new DelegateCommand(ExecutePhotoCommand));

        async void ExecutePhotoCommand()
        {
            IsSuccess = true;

            // The 1.5 second pause keeps the success state visible before the page is left.
            await Task.Delay(1500);

            var parameters = new NavigationParameters();
            parameters.Add(_isFront ? "photoFront" : "photoBack", Photo);
            parameters.Add("transition", _transition == RemoteDepositTransition.TakeFrontAndBack ? RemoteDepositTransition.TakeBackFromFront : RemoteDepositTransition.None);

            await NavigationService.GoBackAsync(parameters, useModalNavigation: false);
        }
    }
}
