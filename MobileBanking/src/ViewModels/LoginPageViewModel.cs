/*
 * Drives the login screen as a small state machine: ActiveFrame picks which panel is shown
 * (password, security question, factor choice, code entry, new factor, new password), and
 * LoginCommand reads the current frame to decide which user-service call to make. Server answers
 * go through ReadLoginResponseAsync, ProcessMultiFactorAuthOptionsAsync and
 * RequestAuthenticationMode, which set the next frame and the shared fields _tempDeviceKey,
 * _multiFactorAuthMode, _isFingerprintLogin and _hasSelectedAuthMode. ResetForm clears all of that
 * state and returns to the Login frame. Biometric login goes through the fingerprint plugin, then
 * joins the same response handling by way of DoFingerprintLoginAsync.
 */
using FluentValidation;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Profile;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Events;
using MobileBanking.Extensions;
using MobileBanking.Helpers;
using MobileBanking.Models;
using MobileBanking.Models.Entity;
using MobileBanking.Services;
using MobileBanking.Validators;
using Plugin.Fingerprint.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
  /// <summary>
  /// Holds one login attempt at a time; the session service decides whether a session already
  /// exists (IsLoggedIn), and the view model changes frames depending on it.
  /// </summary>
  public class LoginPageViewModel : BaseDialogViewModel
  {
    private readonly ISettingsService _settingsService;
    private readonly IUserService _userService;
    private readonly ISessionService _sessionService;
    private readonly IFingerprint _fingerprint;
    private readonly IGatewayClient _client;
    /// <summary>
    /// Rebuilt by SetNonResourceSettings whenever settings are applied, so validation rules follow
    /// the current settings.
    /// </summary>
    private LoginPageValidator _validator;
    /// <summary>
    /// Platform-specific label for biometric login, such as "Face ID" or "Fingerprint Login", used
    /// in prompts and alerts.
    /// </summary>
    private readonly string _biometricLoginName;
    /// <summary>
    /// Real remembered username; the Username property may only show its masked form.
    /// </summary>
    private string _rememberedUsername;
    /// <summary>
    /// Set when biometric login must be registered again; the next successful password login then
    /// passes UniqueAppId and stores the user as the biometric user.
    /// </summary>
    private bool _setFingerprintOnLogin;
    /// <summary>
    /// Set by ReadLoginResponseAsync from the last successful-status login call; later LoginCommand
    /// branches use it to pick biometric-specific endpoints.
    /// </summary>
    private bool _isFingerprintLogin;
    /// <summary>
    /// Factor whose code is being requested or verified; None means no factor has been chosen yet.
    /// </summary>
    private AuthenticationMode _multiFactorAuthMode;
    /// <summary>
    /// Becomes true once the factor-choice frame has been shown, which lets the code and question
    /// frames offer Back instead of Log Out.
    /// </summary>
    private bool _hasSelectedAuthMode;
    private bool _isDemoAccount;
    /// <summary>
    /// Temporary device key from the server for devices not yet registered; when present, codes are
    /// sent and checked against it instead of the stored device credentials.
    /// </summary>
    private string _tempDeviceKey;

    /// <summary>
    /// Runs before any navigation: sets up the Login frame, branding, the remembered user, the
    /// biometric label and the link menu. Server settings may be refreshed later in OnNavigatedTo.
    /// </summary>
    public LoginPageViewModel(INavigationService navigationService,
      IPageDialogService pageDialogService,
      ISettingsService settingsService,
      IUserService userService,
      ISessionService sessionService,
      IFingerprint fingerprint,
      IGatewayClient client,
      IEventAggregator eventAggregator)
      : base(navigationService, pageDialogService)
    {
      _settingsService = settingsService;
      _userService = userService;
      _sessionService = sessionService;
      _fingerprint = fingerprint;
      _client = client;

      IsBusy = false;

      ActiveFrame = ActiveFrameType.Login;

      // Clears any leftover session, so IsLoggedIn starts false and FinishLoginCommand starts
      // disabled.
      sessionService.ClearAll();

      // With no cached settings, only the bundled background is set; the validator stays unset
      // until SetNonResourceSettings runs from OnNavigatedTo.
      var settings = _settingsService.Settings;
      if (settings == null)
      {
        BackgroundImage = ImageSource.FromFile("login_bg.jpg");
      }
      else
      {
        SetNonResourceSettings(settings);
        SetBackgroundImage(settings.LoginImage, true);
      }

      var user = _userService.GetLastUser();
      if (user != null)
      {
        // The real name is kept for requests, while the field shows the masked form;
        // _unmaskedUsername maps the two back together.
        _rememberedUsername = user.Username;
        Username = user.Username.MaskUsername();
        RememberMe = true;
      }

      // Enrollment finishes on another page; the event brings the new password and factor options
      // back here.
      eventAggregator.GetEvent<EnrollEvent>().Subscribe(OnEnrollEvent);

      var biometryType = DependencyService.Get<IPlatformEnvironmentHelper>().GetSupportedBiometry();
      // watchOS counts as iOS so that Apple naming is used.
      bool isiOS = DeviceInfo.Platform == DevicePlatform.iOS || DeviceInfo.Platform == DevicePlatform.watchOS;
      // Face takes priority: a device that reports both face and touch gets the face label.
      if (biometryType.HasFlag(BiometryType.Face))
      {
        _biometricLoginName = isiOS ? "Face ID" : "Face Login";
      }
      else
      {
        _biometricLoginName = isiOS ? "Touch ID" : "Fingerprint Login";
      }

      // The link is labelled "Branches & ATMs" only when settings say HasAtmLocator is true;
      // otherwise it reads "Branches".
      LinkMenu = new SmartObservableCollection<CommandLink>
      {
        new CommandLink("Enroll", EnrollCommand),
        new CommandLink("Branches" + (settings?.HasAtmLocator == true ? " & ATMs" : string.Empty), NavigateCommand, "LocationsPage"),
        new CommandLink("Contact", NavigateCommand, "ContactPage")
      };

      // Adds the external help links after the fixed entries above.
      SetHelpfulLinks();
    }

    /// <summary>
    /// async void: Prism does not await it, so each step below runs after the page has started
    /// showing. The fingerprint check starts first so it runs during the settings and notification
    /// work.
    /// </summary>
    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
      base.OnNavigatedTo(parameters);

      var fingerprintTask = SetCanFingerprint();

      // Returns control to the navigation caller before the settings and dialog steps below run.
      await Task.Yield();

      // "needsSettings" asks for a server refresh of settings before login can go on.
      if (parameters.GetValue<bool>("needsSettings"))
      {
        IsBusy = true;

        var updateResponse = await _settingsService.UpdateSettingsFromWebAsync();
        // Keeps retrying until the update succeeds; the only way out is a successful response, so
        // a user without a connection stays in this loop of alerts.
        while (!updateResponse.IsSuccessful)
        {
          if (updateResponse.NeedsUpdate)
          {
            await PageDialogService.DisplayAlertAsync("Needs Update", "This version of the application is no longer supported. Please update your app and try again.", "OK");
          }
          else
          {
            await PageDialogService.DisplayAlertAsync("Could Not Connect", "Could not connect to Mobile Banking services. Please check your data connection and try again.", "Retry");
          }

          updateResponse = await _settingsService.UpdateSettingsFromWebAsync();
        }

        // Applies resource-based settings to the app first, then the ones held on this view model,
        // then rebuilds the link menu from the new settings.
        var settings = _settingsService.Settings;
        ((App)Application.Current).SetResources(settings);

        SetNonResourceSettings(settings);

        SetHelpfulLinks();

        if (updateResponse.NeedsLoginImage)
        {
          // Fire-and-forget: the image loads in the background, so the busy state is not held
          // while it downloads.
          _ = SetBackgroundImageAsync(updateResponse.LoginImageDate);
        }

        IsBusy = false;
      }
      else if (parameters.ContainsKey("loginImageDate"))
      {
        var imageDate = parameters.GetValue<DateTime>("loginImageDate");
        // DateTime.MinValue marks that no login image date was passed, so nothing is fetched.
        if (imageDate > DateTime.MinValue)
        {
          _ = SetBackgroundImageAsync(imageDate);
        }
      }

      // Set by whoever navigated here after an inactivity sign-out.
      if (parameters.GetValue<bool>("timeout"))
      {
        await PageDialogService.DisplayAlertAsync("Session Timeout", "You have been signed out due to inactivity.", "OK");
      }

      if (parameters.GetValue<bool>("needsNotifications"))
      {
        IsBusy = true;

        // Only NotificationDisplay.BeforeLogin notifications should show here
        var notificationResponse = await _settingsService.GetNotificationsAsync(NotificationDisplay.BeforeLogin);
        if (notificationResponse.IsSuccessStatusCode)
        {
          var notifications = notificationResponse.Response.Notifications;
          // A notification already stored locally is skipped; only dismissible ones can be stored,
          // and only when the user picks the cancel button.
          foreach (var notification in notifications)
          {
            if (!await _settingsService.NotificationExistsAsync(notification))
            {
              if (notification.AllowDismiss)
              {
                // DisplayAlertAsync returns true for the accept button ("OK") and false for
                // cancel, so false here means "Don't show me this again" was chosen.
                bool dontShowAgain =
                  !(await PageDialogService.DisplayAlertAsync(string.Empty, notification.NotificationBody, "OK", "Don't show me this again"));

                if (dontShowAgain)
                {
                  await _settingsService.AddNotificationAsync(notification);
                }
              }
              else
              {
                await PageDialogService.DisplayAlertAsync(string.Empty, notification.NotificationBody, "OK");
              }
            }
          }

          // Passes back the full current list, whether or not each item was shown.
          _settingsService.CleanNotificationsAsync(notifications);
        }

        IsBusy = false;
      }

      // Auto-prompts for biometrics unless "noFingerprint" is present and true; a missing key and
      // false both allow the prompt.
      if (!parameters.TryGetValue("noFingerprint", out bool noFingerprint) || !noFingerprint)
      {
        await fingerprintTask;

        if (CanFingerprint)
        {
          // A default (empty) FingerprintUserId means no user is registered for biometric login,
          // so no prompt is shown.
          var userId = _settingsService.Settings?.FingerprintUserId ?? default;
          // IsLoginFrame guards against prompting when earlier dialogs or events have already
          // moved the form to another frame.
          if (userId != default && IsLoginFrame)
          {
            await ExecuteFingerprintCommandAsync();
          }
        }
      }
    }

    /// <summary>
    /// Called after enrollment: the remembered user is reloaded and the enrollment password is
    /// reused, so the user goes straight to choosing an authentication factor.
    /// </summary>
    private void OnEnrollEvent(EnrollEventPayload payload)
    {
      var user = _userService.GetLastUser();
      if (user != null)
      {
        _rememberedUsername = user.Username;
        Username = user.Username.MaskUsername();
        RememberMe = true;
      }

      Password = payload.Password;
      MultiFactorAuth = payload.EnrollResponse.MultiFactorAuthentication;
      // IsLoggedIn is computed from the session service and has no change notification of its own,
      // so it has to be raised by hand here and after each session change.
      RaisePropertyChanged(nameof(IsLoggedIn));

      // Needs MultiFactorAuth to be non-null, which the line above ensures only if the enrollment
      // response carries it.
      RequestAuthenticationMode();
    }

    private void SetNonResourceSettings(Settings settings)
    {
      // A new validator is built for each Settings instance, so LoginCommand validates against the
      // current rules.
      _validator = new LoginPageValidator(settings);

      if (settings.ImageLogo != null)
      {
        // The factory reads the logo bytes each time the image source opens a stream.
        ImageLogo = ImageSource.FromStream(() => settings.ImageLogo.ToStream());
      }
      else
      {
        ImageLogo = null;
      }

      TextLogo = settings.TextLogo;
      // Falls back to a default text so the header is never empty when both the image and text
      // logos are missing.
      if (!HasImageLogo && !HasTextLogo)
      {
        TextLogo = "Mobile Banking";
      }
    }

    private void SetHelpfulLinks()
    {
      // Reset gets a filter on IsExternalLink and the new links from GetHelpfulLinks(0), each
      // bound to OpenUriCommand; the internal Enroll, Branches and Contact links are not external.
      LinkMenu.Reset(link => link.IsExternalLink,
        _settingsService.GetHelpfulLinks(0).Select(link => new CommandLink(link, OpenUriCommand)));
    }

    private async Task SetCanFingerprint()
    {
      // The result is stored in the backing field; the public getter also requires an empty
      // Password.
      CanFingerprint = await _fingerprint.IsAvailableAsync(true);
    }

    #region Properties

    private ImageSource _backgroundImage;
    public ImageSource BackgroundImage
    {
      get => _backgroundImage;
      private set => SetProperty(ref _backgroundImage, value);
    }

    private string _username;
    public string Username
    {
      get => _username;
      // Clearing the field drops the remembered name, so _unmaskedUsername no longer maps the
      // masked text to it.
      set => SetProperty(ref _username, value, () =>
      {
        if (string.IsNullOrWhiteSpace(value))
        {
          _rememberedUsername = null;
        }
      });
    }

    /// <summary>
    /// Gives the name to send to the server. If the field still equals the masked form of the
    /// remembered name, the remembered real name is returned; once the user types something else,
    /// the typed text is used as is. A null remembered name compares against null, so typed text
    /// passes through.
    /// </summary>
    private string _unmaskedUsername =>
      Username == _rememberedUsername?.MaskUsername() ? _rememberedUsername : Username;

    private string _password;
    public string Password
    {
      get => _password;
      // CanFingerprint depends on Password, so the biometric button updates as the user types.
      set => SetProperty(ref _password, value, () => RaisePropertyChanged(nameof(CanFingerprint)));
    }

    private bool _canFingerprint;
    public bool CanFingerprint
    {
      // Biometric login is offered only while no password has been typed, even when the device
      // supports it.
      get => string.IsNullOrEmpty(Password) && _canFingerprint;
      set => SetProperty(ref _canFingerprint, value);
    }

    private DelegateCommand<string> _openUriCommand;
    public DelegateCommand<string> OpenUriCommand => _openUriCommand ?? (_openUriCommand = new DelegateCommand<string>(ExecuteOpenUriCommand));
    /// <summary>
    /// Bound to help links and the authenticator setup link. HTTP(S) opens in the external browser,
    /// other schemes go through the launcher, and OpenTotpCommandResult reports success or failure
    /// of otpauth links to the view.
    /// </summary>
    private async void ExecuteOpenUriCommand(string uriString)
    {
      Uri uri;

      try
      {
        // An invalid string makes the Uri constructor throw; this is turned into a user-facing
        // error instead of an unhandled exception in an async void method.
        uri = new Uri(uriString);
      }
      catch (Exception)
      {
        await ShowErrorAsync("Could not open the requested link. Please contact the credit union.", "Could not open link");
        return;
      }

      // Scheme is read only on absolute URIs; otpauth is matched without regard to case.
      bool isTotpUri = uri.IsAbsoluteUri && uri.Scheme.Equals("otpauth", StringComparison.OrdinalIgnoreCase);

      if (uri.IsHttpScheme())
      {
        await Browser.OpenAsync(uri, BrowserLaunchMode.External);
      }
      else if (await Launcher.CanOpenAsync(uri))
      {
        if (isTotpUri)
        {
          // Set before launching, so the view can react even if the app switch happens right away.
          OpenTotpCommandResult = CommandResult.Success;
        }

        await Launcher.OpenAsync(uri);
      }
      else
      {
        string errorMessage;
        if (isTotpUri)
        {
          OpenTotpCommandResult = CommandResult.Fail;
          errorMessage = $"The Google Authenticator app was not found on your device. ";
        }
        else
        {
          errorMessage = $"The app you are trying to open was not found on your device. ";
        }

        // Names the Play Store on Android and the App Store elsewhere.
        errorMessage += $"Please download the app from the {(Device.RuntimePlatform == Device.Android ? "Play" : "App")} Store and try again.";

        await ShowErrorAsync(errorMessage, "Could not open link");
      }
    }

    private CommandResult _openTotpCommandResult;
    public CommandResult OpenTotpCommandResult
    {
      get => _openTotpCommandResult;
      set => SetProperty(ref _openTotpCommandResult, value);
    }

    private DelegateCommand<string> _copyTotpCommand;
    public DelegateCommand<string> CopyTotpCommand => _copyTotpCommand ?? (_copyTotpCommand = new DelegateCommand<string>(ExecuteCopyTotpCommand));
    /// <summary>
    /// An empty or whitespace value marks a failure; otherwise the text is copied without waiting
    /// for the clipboard.
    /// </summary>
    private void ExecuteCopyTotpCommand(string value)
    {
      if (!string.IsNullOrWhiteSpace(value))
      {
        _ = Clipboard.SetTextAsync(value);

        CopyTotpCommandResult = CommandResult.Success;
      }
      else
      {
        CopyTotpCommandResult = CommandResult.Fail;
      }
    }

    private CommandResult _copyTotpCommandResult;
    public CommandResult CopyTotpCommandResult
    {
      get => _copyTotpCommandResult;
      set => SetProperty(ref _copyTotpCommandResult, value);
    }

    private bool _rememberMe;
    public bool RememberMe
    {
      get => _rememberMe;
      set => SetProperty(ref _rememberMe, value);
    }

    public string AppVersion => $"App Version {WellKnownData.Version.ToString(3)}";
    public string Copyright => $"© {DateTime.UtcNow.Year} ValreFen Systems, Inc.";

    private string _textLogo = "Mobile Banking";
    public string TextLogo
    {
      get => _textLogo;
      set => SetProperty(ref _textLogo, value, () => RaisePropertyChanged(nameof(HasTextLogo)));
    }
    /// <summary>
    /// Reads the field, not the property; both give the same value.
    /// </summary>
    public bool HasTextLogo => !string.IsNullOrWhiteSpace(_textLogo);

    private ImageSource _imageLogo;
    public ImageSource ImageLogo
    {
      get => _imageLogo;
      private set => SetProperty(ref _imageLogo, value, () => RaisePropertyChanged(nameof(HasImageLogo)));
    }
    public bool HasImageLogo => _imageLogo != null;

    #region Login Pages

    private ActiveFrameType _activeFrame;
    public ActiveFrameType ActiveFrame
    {
      get => _activeFrame;
      // Each Is...Frame flag and BackButtonText are derived from the active frame, so all of them
      // are raised whenever the frame changes.
      set => SetProperty(ref _activeFrame, value, () =>
      {
        RaisePropertyChanged(nameof(IsLoginFrame));
        RaisePropertyChanged(nameof(IsSecurityQuestionFrame));
        RaisePropertyChanged(nameof(IsMultiFactorAuthCodeFrame));
        RaisePropertyChanged(nameof(IsResetPasswordFrame));
        RaisePropertyChanged(nameof(IsSelectAuthModeFrame));
        RaisePropertyChanged(nameof(IsAddNewAuthFactorFrame));
        RaisePropertyChanged(nameof(BackButtonText));
      });
    }

    public bool IsLoginFrame => _activeFrame == ActiveFrameType.Login;
    public bool IsSecurityQuestionFrame => _activeFrame == ActiveFrameType.SecurityQuestion;
    public bool IsMultiFactorAuthCodeFrame => _activeFrame == ActiveFrameType.MultiFactorAuthCode;
    public bool IsResetPasswordFrame => _activeFrame == ActiveFrameType.NewPassword;
    public bool IsSelectAuthModeFrame => _activeFrame == ActiveFrameType.SelectAuthMode;
    public bool IsAddNewAuthFactorFrame => _activeFrame == ActiveFrameType.AddNewAuthFactor;

    /// <summary>
    /// Back returns to the factor choice from the add-factor frame, or from the code and question
    /// frames after a choice was made. Example: an MFA code frame reached straight from login
    /// (_hasSelectedAuthMode false) gives Log Out.
    /// </summary>
    private bool _canGoBack => IsAddNewAuthFactorFrame || ((IsMultiFactorAuthCodeFrame || IsSecurityQuestionFrame) && _hasSelectedAuthMode);

    public string BackButtonText => _canGoBack ? "Back" : "Log Out";

    private SmartObservableCollection<CommandLink> _linkMenu;
    public SmartObservableCollection<CommandLink> LinkMenu
    {
      get => _linkMenu;
      set => SetProperty(ref _linkMenu, value);
    }

    #endregion

    #region Security Question

    /// <summary>
    /// Null or empty means no security question is offered; CanSelectAuthMode counts it as one
    /// option when set.
    /// </summary>
    private string _securityQuestion;
    public string SecurityQuestion
    {
      get => _securityQuestion;
      set => SetProperty(ref _securityQuestion, value, () => RaisePropertyChanged(nameof(CanSelectAuthMode)));
    }
    /// <summary>
    /// Tells the server which question was asked; ResetForm puts it back to First.
    /// </summary>
    private SecurityQuestionGroup _securityQuestionNum;

    private string _securityAnswer;
    public string SecurityAnswer
    {
      get => _securityAnswer;
      set => SetProperty(ref _securityAnswer, value);
    }

    #endregion

    #region Multi-Factor Authentication

    private MultiFactorAuthentication _multiFactorAuth;
    public MultiFactorAuthentication MultiFactorAuth
    {
      get => _multiFactorAuth;
      set => SetProperty(ref _multiFactorAuth, value, () =>
      {
        RaisePropertyChanged(nameof(HasAuthFactors));
        RaisePropertyChanged(nameof(CanSelectAuthMode));
        RaisePropertyChanged(nameof(CanBypassAuthModeSelection));
      });
    }
    /// <summary>
    /// A null MultiFactorAuth makes the comparison null &gt; 0, which is false.
    /// </summary>
    public bool HasAuthFactors => MultiFactorAuth?.Factors.Count > 0;
    /// <summary>
    /// Counts the ways to authenticate: security question, existing factors and addable factors.
    /// Example: a question plus one factor plus no addable ones gives 2 &gt; 1, so a choice is
    /// shown; one factor alone gives 1 and no choice.
    /// </summary>
    public bool CanSelectAuthMode => (string.IsNullOrEmpty(SecurityQuestion) ? 0 : 1) + (MultiFactorAuth?.Factors.Count ?? 0) + (MultiFactorAuth?.AddableFactors.Count ?? 0) > 1;

    /// <summary>
    /// Deferred LINQ query, built in RequestAuthenticationMode and enumerated by the view when
    /// bound.
    /// </summary>
    private IOrderedEnumerable<ObservableAuthFactor> _multiFactorAuthFactors;
    public IOrderedEnumerable<ObservableAuthFactor> MultiFactorAuthFactors
    {
      get => _multiFactorAuthFactors;
      set => SetProperty(ref _multiFactorAuthFactors, value);
    }

    private string _multiFactorAuthPrompt;
    public string MultiFactorAuthPrompt
    {
      get => _multiFactorAuthPrompt;
      set => SetProperty(ref _multiFactorAuthPrompt, value);
    }

    private string _chooseAuthModePrompt;
    public string ChooseAuthModePrompt
    {
      get => _chooseAuthModePrompt;
      set => SetProperty(ref _chooseAuthModePrompt, value);
    }

    private int _multiFactorAuthDigits;
    public int MultiFactorAuthDigits
    {
      get => _multiFactorAuthDigits;
      set => SetProperty(ref _multiFactorAuthDigits, value);
    }

    private string _multiFactorAuthCode;
    public string MultiFactorAuthCode
    {
      get => _multiFactorAuthCode;
      set => SetProperty(ref _multiFactorAuthCode, value);
    }

    private NewAuthFactor _newAuthFactor;
    public NewAuthFactor NewAuthFactor
    {
      get => _newAuthFactor;
      set => SetProperty(ref _newAuthFactor, value, () => RaisePropertyChanged(nameof(BarcodeValue)));
    }
    /// <summary>
    /// Without a new factor the barcode gets the placeholder "0" instead of null.
    /// </summary>
    public string BarcodeValue => NewAuthFactor?.TotpUri ?? "0";

    #endregion

    #region Set New Password

    private string _newPassword;
    public string NewPassword
    {
      get => _newPassword;
      set => SetProperty(ref _newPassword, value);
    }

    private string _newPasswordRepeat;
    public string NewPasswordRepeat
    {
      get => _newPasswordRepeat;
      set => SetProperty(ref _newPasswordRepeat, value);
    }

    #endregion

    private DelegateCommand _toggleRememberMeCommand;
    public DelegateCommand ToggleRememberMeCommand =>
        _toggleRememberMeCommand ?? (_toggleRememberMeCommand = new DelegateCommand(ExecuteToggleRememberMeCommand)
            .ObservesCanExecute(() => IsNotBusy));
    private void ExecuteToggleRememberMeCommand()
    {
      RememberMe = !RememberMe;
    }

    private bool _makeDefaultAuthMode;
    public bool MakeDefaultAuthMode
    {
      get => _makeDefaultAuthMode;
      set => SetProperty(ref _makeDefaultAuthMode, value);
    }

    private DelegateCommand _toggleMakeDefaultAuthModeCommand;
    public DelegateCommand ToggleMakeDefaultAuthModeCommand => _toggleMakeDefaultAuthModeCommand ?? (_toggleMakeDefaultAuthModeCommand = new DelegateCommand(ExecuteToggleMakeDefaultAuthModeCommand).ObservesCanExecute(() => IsNotBusy));
    private void ExecuteToggleMakeDefaultAuthModeCommand()
    {
      MakeDefaultAuthMode = !MakeDefaultAuthMode;
    }

    private bool _shouldTrustDevice;
    public bool ShouldTrustDevice
    {
      get => _shouldTrustDevice;
      set => SetProperty(ref _shouldTrustDevice, value);
    }

    private DelegateCommand _toggleShouldTrustDeviceCommand;
    public DelegateCommand ToggleShouldTrustDeviceCommand => _toggleShouldTrustDeviceCommand ?? (_toggleShouldTrustDeviceCommand = new DelegateCommand(ExecuteToggleShouldTrustDeviceCommand).ObservesCanExecute(() => IsNotBusy));
    private void ExecuteToggleShouldTrustDeviceCommand()
    {
      ShouldTrustDevice = !ShouldTrustDevice;
    }

    /// <summary>
    /// For one fixed demo username, switches on the demo header and gives the gateway client a
    /// fixed demo credential set. _isDemoAccount makes this happen at most once per view model, and
    /// nothing here switches back.
    /// </summary>
    private void ChangeCredentialsIfDemo(string username)
    {
      if (!_isDemoAccount && username?.Equals("reviewdemo0001", StringComparison.OrdinalIgnoreCase) == true)
      {
        _isDemoAccount = true;
        WellKnownData.UseDemoHeader();
        _client.ChangeCredentials(9997, "Public-" + 9997.ToString(), "YOUR_DEMO_API_SECRET", "HomeBanking.Api.Public");
      }
    }

    #endregion

    #region Commands

    private DelegateCommand<ObservableAuthFactor> _authModeSelectedCommand;
    public DelegateCommand<ObservableAuthFactor> AuthModeSelectedCommand => _authModeSelectedCommand ?? (_authModeSelectedCommand = new DelegateCommand<ObservableAuthFactor>(ExecuteAuthModeSelectedCommand));
    /// <summary>
    /// Runs when a factor is tapped on the choice frame. Factors that need setup are registered
    /// first; the question option opens the question frame; TOTP goes straight to code entry; other
    /// factors ask the server to send a code.
    /// </summary>
    private async void ExecuteAuthModeSelectedCommand(ObservableAuthFactor authFactor)
    {
      IsBusy = true;

      // The biometric path looks up the stored biometric user; the password path looks up the name
      // entered in the form.
      var user = _isFingerprintLogin
        ? await _userService.GetByIdAsync(_settingsService.Settings.FingerprintUserId)
        : await _userService.GetByUsernameAsync(_unmaskedUsername);

      // Going on needs either a locally known user (device credentials) or a server temp device
      // key; with neither, the form is reset.
      if (user == null && string.IsNullOrEmpty(_tempDeviceKey))
      {
        await ShowErrorAsync("An unexpected error occurred. Please log in again.", "");
        ResetForm(false);
        IsBusy = false;
        return;
      }

      if (authFactor.NeedsSetup)
      {
        switch (authFactor.Mode)
        {
          case AuthenticationMode.Totp:
            ApiResponse<UpdateAuthFactorResponse> totpResponse;

            // With a session, the factor is added to the signed-in account; otherwise the
            // forced-setup call re-sends the credentials and any device or temp key to prove
            // identity.
            if (IsLoggedIn)
            {
              totpResponse = await _userService.UpdateAuthFactorAsync(authFactor.Mode);
            }
            else
            {
              totpResponse = await _userService.ForcedUpdateAuthFactorAsync(
                username: user?.Username ?? _unmaskedUsername,
                password: Password,
                requestedAuthMode: authFactor.Mode,
                deviceId: user?.DeviceId,
                deviceVerification: user?.DeviceVerification,
                tempDeviceKey: _tempDeviceKey,
                fingerprint: _isFingerprintLogin ? _settingsService.Settings.UniqueAppId : null
              );
            }

            if (totpResponse.IsSuccessStatusCode)
            {
              _multiFactorAuthMode = authFactor.Mode;

              // Keeps the TOTP key for the barcode and copy commands; RequestMultiFactorAuthCode
              // then shows the add-authenticator prompt.
              NewAuthFactor = new NewAuthFactor(totpResponse.Response.TotpKey, totpResponse.Response.HadExpiredTotpKey);

              RequestMultiFactorAuthCode();
            }
            else
            {
              // Forbidden is taken as an expired login: the user is told and the form is reset.
              if (totpResponse.StatusCode == HttpStatusCode.Forbidden)
              {
                await LoginTimeoutAsync();
              }
              else
              {
                await ShowErrorAsync("Could not set up new authentication factor. Please choose a different method.", "");
              }
            }
            break;

          case AuthenticationMode.SmsAlternate:
          case AuthenticationMode.Sms:
            // Contact-point factors first collect the phone number on the AddNewAuthFactor frame;
            // LoginCommand then registers it.
            NewAuthFactor = new NewAuthFactor(authFactor.Mode, 10);

            AddNewAuthFactor();
            break;

          default:
            await ShowErrorAsync("Could not set up new authentication factor. Please choose a different method.", "");
            break;
        }

        IsBusy = false;
        return;
      }

      // prepare for text/email
      bool sentMode;
      string errorMessage = null;
      // Mode None is the security-question choice appended in RequestAuthenticationMode.
      if (authFactor.Mode == AuthenticationMode.None)
      {
        IsBusy = false;

        ActiveFrame = ActiveFrameType.SecurityQuestion;
        return;
      }
      else if (authFactor.Mode == AuthenticationMode.Totp)
      {
        // TOTP codes come from the user's authenticator, so nothing has to be sent.
        sentMode = true;
      }
      else
      {
        // Registered devices send a code using their stored device id and verification; with a
        // temp device key, the key is used instead.
        var responseTask = string.IsNullOrEmpty(_tempDeviceKey)
          ? _userService.SendAuthCodeAsync(user.Username, user.DeviceId, user.DeviceVerification, authFactor.Mode)
          : _userService.SendAuthCodeAsync(user?.Username ?? _unmaskedUsername, _tempDeviceKey, authFactor.Mode);

        var response = await responseTask;

        // Both a success status and WasCodeSent are needed; on failure the server message (which
        // may be null) is shown.
        sentMode = response.IsSuccessStatusCode && response.Response.WasCodeSent;
        errorMessage = response.Response?.ResponseMessage;
      }

      if (sentMode)
      {
        _multiFactorAuthMode = authFactor.Mode;

        RequestMultiFactorAuthCode();
      }
      else
      {
        await ShowErrorAsync(errorMessage, "");
      }

      IsBusy = false;
    }

    private DelegateCommand _selectAuthModeCommand;
    public DelegateCommand SelectAuthModeCommand => _selectAuthModeCommand ?? (_selectAuthModeCommand = new DelegateCommand(RequestAuthenticationMode));
    private void RequestNewPassword()
    {
      ActiveFrame = ActiveFrameType.NewPassword;
    }

    private bool _isPrompting;
    public bool IsPrompting
    {
      get => _isPrompting;
      set => SetProperty(ref _isPrompting, value);
    }

    private DelegateCommand<string> _removeFingerprintCommand;
    public DelegateCommand<string> RemoveFingerprintCommand => _removeFingerprintCommand ?? (_removeFingerprintCommand = new DelegateCommand<string>(ExecuteRemoveFingerprintCommand).ObservesCanExecute(() => IsNotBusy));
    /// <summary>
    /// The parameter is parsed as a bool; an unparsable or missing value counts as false. Example:
    /// "true" on iOS sets removeOk to false at once, so nothing happens. Otherwise the stored
    /// biometric user must exist and the user must confirm before it is cleared.
    /// </summary>
    private async void ExecuteRemoveFingerprintCommand(string isAndroidOnlyString)
    {
      bool.TryParse(isAndroidOnlyString, out bool isAndroidOnly);
      bool removeOk = !isAndroidOnly || DeviceInfo.Platform == DevicePlatform.Android;
      if (removeOk)
      {
        removeOk = await _userService.GetByIdAsync(_settingsService.Settings.FingerprintUserId) != null;
      }

      if (removeOk)
      {
        removeOk = await PageDialogService.DisplayAlertAsync(string.Empty, $"Are you sure you wish to remove {_biometricLoginName} from your account?", "Yes", "No");
      }

      if (removeOk)
      {
        // Setting the default id clears the biometric registration, which turns off the
        // auto-prompt in OnNavigatedTo.
        await _settingsService.UpdateFingerprintUserAsync(default);
      }
    }

    /// <summary>
    /// The shared back button goes back to the factor choice when _canGoBack allows it, and
    /// otherwise signs out by resetting the form.
    /// </summary>
    protected override void ExecuteGoBackCommand(string animated)
    {
      if (_canGoBack)
      {
        RequestAuthenticationMode();
      }
      else
      {
        ResetForm(false);
      }
    }

    /// <summary>
    /// Clears all credentials, factor state and the session. The username is kept when Remember Me
    /// is on or preserveUsername is set. ActiveFrame is set last, so frame-derived properties are
    /// raised after the state has been cleared.
    /// </summary>
    private void ResetForm(bool preserveUsername = false)
    {
      if (!RememberMe && !preserveUsername)
      {
        Username = string.Empty;
      }

      Password = string.Empty;
      SecurityQuestion = null;
      SecurityAnswer = string.Empty;
      NewPassword = string.Empty;
      NewPasswordRepeat = string.Empty;

      MultiFactorAuthCode = string.Empty;
      MultiFactorAuth = null;
      MakeDefaultAuthMode = false;
      ShouldTrustDevice = false;
      NewAuthFactor = null;

      _sessionService.ClearAll();
      // Raised after ClearAll so FinishLoginCommand and IsLoggedIn bindings update.
      RaisePropertyChanged(nameof(IsLoggedIn));

      _isFingerprintLogin = false;
      _securityQuestionNum = SecurityQuestionGroup.First;
      _multiFactorAuthMode = AuthenticationMode.None;
      _hasSelectedAuthMode = false;
      _tempDeviceKey = null;

      ActiveFrame = ActiveFrameType.Login;
    }

    private DelegateCommand _enrollCommand;
    public DelegateCommand EnrollCommand => _enrollCommand ?? (_enrollCommand = new DelegateCommand(ExecuteEnrollCommand).ObservesCanExecute(() => IsNotBusy));
    /// <summary>
    /// Shows the enrollment disclosure first when the server has one, passing EnrollPage as the
    /// page to open after it; otherwise opens EnrollPage directly.
    /// </summary>
    private async void ExecuteEnrollCommand()
    {
      IsBusy = true;

      var disclosureResponse = await _settingsService.GetDiclosureAsync(DisclosureType.Enroll);

      // Busy is cleared before navigation so the page is not left disabled when the user comes
      // back.
      IsBusy = false;

      if (disclosureResponse.IsSuccessStatusCode)
      {
        if (disclosureResponse.Response.HasDisclosure)
        {
          var disclosureParameters = new NavigationParameters
          {
            { "disclosure", disclosureResponse.Response.DisclosureContent },
            { "nextPage", "EnrollPage" }
          };

          await NavigationService.NavigateAsync("DisclosurePage", disclosureParameters);
        }
        else
        {
          await NavigationService.NavigateAsync("EnrollPage");
        }
      }
      else
      {
        await ShowLoginErrorAsync("Could not connect to server. Please try again.");
      }
    }

    /// <summary>
    /// An empty array counts as missing. resetOnNull picks between restoring the bundled image and
    /// keeping the current one.
    /// </summary>
    private void SetBackgroundImage(byte[] backgroundImage, bool resetOnNull = false)
    {
      if (backgroundImage != null && backgroundImage.Length > 0)
      {
        BackgroundImage = ImageSource.FromStream(backgroundImage.ToStream);
      }
      else if (resetOnNull)
      {
        BackgroundImage = ImageSource.FromFile("login_bg.jpg");
      }
    }

    /// <summary>
    /// The service decides whether an image is returned and whether a missing one should reset the
    /// background.
    /// </summary>
    private async Task SetBackgroundImageAsync(DateTime backgroundImageDate)
    {
      var result = await _settingsService.GetLoginImageAsync(backgroundImageDate);
      SetBackgroundImage(result.Image, result.ResetOnNull);
    }

    /// <summary>
    /// Shows only the first validation error so the user fixes one thing at a time.
    /// </summary>
    private async Task<bool> IsFormValidAsync()
    {
      var result = _validator.Validate(this);
      if (!result.IsValid)
      {
        await ShowLoginErrorAsync(result.Errors[0].ErrorMessage);
        return false;
      }

      return true;
    }

    private DelegateCommand _finishLoginCommand;
    /// <summary>
    /// Enabled only while a session exists; this relies on the manual IsLoggedIn change
    /// notifications elsewhere in the class.
    /// </summary>
    public DelegateCommand FinishLoginCommand => _finishLoginCommand ?? (_finishLoginCommand = new DelegateCommand(ExecuteFinishLoginCommand).ObservesCanExecute(() => IsLoggedIn));
    private async void ExecuteFinishLoginCommand()
    {
      await NavigateToHomeBankingPageAsync();
    }

    /// <summary>
    /// The bypass URL plus the parameter template makes a format string, and string.Format fills it
    /// with the session id and the current theme. The target page is chosen from the session
    /// permissions.
    /// </summary>
    private async Task NavigateToHomeBankingPageAsync()
    {
      var parameters = new NavigationParameters
      {
        { "source", string.Format($"{_sessionService.UrlCatalog.LoginBypassUrl}{WellKnownData.WebsiteUrls.LoginBypassParameters}", _sessionService.Session.SessionId, AppInfo.RequestedTheme) }
      };
      await NavigationService.NavigateAsync(NavigationHelper.GetHomeBankingPage(_sessionService.Permissions, true), parameters);
    }

    /// <summary>
    /// Used wherever the server answers Forbidden during a signed-in step.
    /// </summary>
    private async Task LoginTimeoutAsync()
    {
      await ShowErrorAsync("Your login session has timed out. Please log in again.", "Session Timeout");

      ResetForm(false);
    }

    public bool IsLoggedIn => _sessionService.Session != null;
    /// <summary>
    /// False when MultiFactorAuth is null or setup is forced, because the nullable comparison with
    /// false then fails or is true only when IsForcedSetup is false.
    /// </summary>
    public bool CanBypassAuthModeSelection => IsLoggedIn && MultiFactorAuth?.IsForcedSetup == false;

    /// <summary>
    /// Shows the code-entry frame for _multiFactorAuthMode, or falls back to the factor choice when
    /// no mode is set. First throws if the chosen list has no factor with that mode.
    /// </summary>
    private void RequestMultiFactorAuthCode()
    {
      if (_multiFactorAuthMode == AuthenticationMode.None)
      {
        RequestAuthenticationMode();
        return;
      }

      MultiFactorAuthCode = null;

      // Existing factors are searched when verifying a login or during forced setup; addable
      // factors are searched when a signed-in user adds a new one.
      var factorInfo = (NewAuthFactor == null || MultiFactorAuth.IsForcedSetup ? MultiFactorAuth.Factors : MultiFactorAuth.AddableFactors)
        .First(factor => factor.Mode == _multiFactorAuthMode);
      MultiFactorAuthDigits = factorInfo.NumberOfDigits;

      if (NewAuthFactor == null)
      {
        if (factorInfo.Mode == AuthenticationMode.Totp)
        {
          MultiFactorAuthPrompt = "Please get a one-time passcode from your Authenticator app.";
        }
        else if (factorInfo.Mode == AuthenticationMode.Sms ||
          factorInfo.Mode == AuthenticationMode.SmsAlternate)
        {
          MultiFactorAuthPrompt = $"Please enter the {MultiFactorAuthDigits}-digit verification code sent to " +
            factorInfo.MaskedContactPoint.MakeNonBreaking() + ".";
        }
        else
        {
          MultiFactorAuthPrompt = $"Please enter the verification code " +
            factorInfo.MaskedContactPoint?.MakeNonBreaking() + " below.";
        }
      }
      else
      {
        // Adding a factor needs different text: TOTP shows the authenticator setup, and contact
        // points show the number the user has just entered.
        if (factorInfo.Mode == AuthenticationMode.Totp)
        {
          MultiFactorAuthPrompt = "Add authenticator app";
        }
        else
        {
          // Formats a phone number right to left so earlier indices stay valid. Example:
          // "5551234567" becomes "555123-4567", then "555) 123-4567", then "(555) 123-4567". Needs
          // at least 6 characters.
          var maskedContactPoint = NewAuthFactor.AuthMode == AuthenticationMode.Sms || NewAuthFactor.AuthMode == AuthenticationMode.SmsAlternate
            ? NewAuthFactor.ContactPoint.Insert(6, "-").Insert(3, ") ").Insert(0, "(")
            : NewAuthFactor.ContactPoint;
          MultiFactorAuthPrompt = $"Please enter the {MultiFactorAuthDigits}-digit verification code sent to " +
            maskedContactPoint.MakeNonBreaking() + ".";
        }
      }

      ActiveFrame = ActiveFrameType.MultiFactorAuthCode;
    }

    /// <summary>
    /// Builds the factor-choice frame. Signed-in users with an active factor see only addable
    /// factors; signed-in users with none see all. Signed-out users see their existing factors,
    /// plus the question option when one is set, ordered by Priority.
    /// </summary>
    private void RequestAuthenticationMode()
    {
      var availableFactors = IsLoggedIn
        ? MultiFactorAuth.CurrentMode != AuthenticationMode.None
          ? MultiFactorAuth.AddableFactors
          : MultiFactorAuth.Factors.Concat(MultiFactorAuth.AddableFactors)
        : MultiFactorAuth.Factors;
      var authFactors = availableFactors
        .Select(factor => new ObservableAuthFactor(factor, IsLoggedIn || MultiFactorAuth.IsForcedSetup));

      if (!string.IsNullOrEmpty(SecurityQuestion))
      {
        authFactors = authFactors.Append(new ObservableAuthFactor());
      }

      MultiFactorAuthFactors = authFactors.OrderBy(factor => factor.Priority);

      NewAuthFactor = null;
      // From here on the code and question frames offer Back to this choice.
      _hasSelectedAuthMode = true;

      ChooseAuthModePrompt = CanBypassAuthModeSelection
        ? $"Make your account more secure by {(MultiFactorAuth.CurrentMode == AuthenticationMode.None ? "adding Multi-Factor Authentication" : "adding another Authentication Factor")}"
        : MultiFactorAuth.CurrentMode == AuthenticationMode.None
          ? "Multi-Factor Authentication is required to log in"
          : "Try another way to log in";

      // Signed-in additions always default to true; signed-out users get true only when a default
      // may be set and they have at most one factor.
      MakeDefaultAuthMode = IsLoggedIn || (MultiFactorAuth.CanSetDefaultMode && MultiFactorAuth.Factors.Count <= 1);

      ActiveFrame = ActiveFrameType.SelectAuthMode;
    }

    private void AddNewAuthFactor()
    {
      ActiveFrame = ActiveFrameType.AddNewAuthFactor;
    }

    /// <summary>
    /// Applies MFA options from a login or verify response. The security question is offered only
    /// when no other choice would exist and email is allowed. The server temp device key is saved,
    /// and then either the code prompt or the factor choice is shown.
    /// </summary>
    private async Task ProcessMultiFactorAuthOptionsAsync(IUserAuthenticationOptions authOptions, string responseMessage, SecurityQuestion question = null)
    {
      MultiFactorAuth = authOptions.MultiFactorAuthentication;
      // CanSelectAuthMode is read after MultiFactorAuth has been updated, so it counts the new
      // factors.
      if (question != null && !CanSelectAuthMode && MultiFactorAuth.IsEmailEverAllowed)
      {
        SecurityQuestion = question.SecurityQuestionText;
        _securityQuestionNum = question.SecurityQuestionNum;
      }

      _multiFactorAuthMode = MultiFactorAuth.CurrentMode;
      _tempDeviceKey = authOptions.TempDeviceKey;

      // When the server could not send a code, the mode is cleared and the user picks another
      // factor before seeing the error.
      if (authOptions.MultiFactorAuthentication.CouldNotSendCode)
      {
        _multiFactorAuthMode = AuthenticationMode.None;
        RequestAuthenticationMode();
        await ShowLoginErrorAsync(responseMessage);
      }
      else
      {
        RequestMultiFactorAuthCode();
      }
    }

    private DelegateCommand _loginCommand;
    public DelegateCommand LoginCommand => _loginCommand ?? (_loginCommand = new DelegateCommand(ExecuteLoginCommand).ObservesCanExecute(() => IsNotBusy));
    /// <summary>
    /// Single submit action for every frame. Several frames return early; the remaining paths end
    /// in a full LoginAsync when a local user exists, or in a password check for a new device.
    /// </summary>
    private async void ExecuteLoginCommand()
    {
      if (await IsFormValidAsync())
      {
        IsBusy = true;

        // Resolved before the lookup so a masked remembered name is not sent.
        var username = _unmaskedUsername;
        var user = _isFingerprintLogin
          ? await _userService.GetByIdAsync(_settingsService.Settings.FingerprintUserId)
          : await _userService.GetByUsernameAsync(username);
        // Prefers the stored user's name over the form text.
        username = user?.Username ?? username;

        ChangeCredentialsIfDemo(username);

        // Question answers, and codes for an unregistered device (temp key present), register the
        // device; on success, control falls through to the LoginAsync call below with the new
        // device credentials.
        if (IsSecurityQuestionFrame || (IsMultiFactorAuthCodeFrame && !string.IsNullOrEmpty(_tempDeviceKey)))
        {
          ApiResponse<AuthenticateUserDeviceResponse> authenticateResponse;

          if (IsSecurityQuestionFrame)
          {
            authenticateResponse = await _userService.AuthenticateUserAsync(username, SecurityAnswer, _securityQuestionNum);
          }
          else
          {
            authenticateResponse = await _userService.AuthenticateUserAsync(
              username, MultiFactorAuthCode, _multiFactorAuthMode, ShouldTrustDevice, MakeDefaultAuthMode);
          }

          if (authenticateResponse.IsSuccessStatusCode)
          {
            if (authenticateResponse.Response.IsAnswerValid)
            {
              _tempDeviceKey = null;
              _multiFactorAuthCode = null;
              _securityQuestion = null;

              // A first login on this device has no local user, so one is created to hold the new
              // device credentials.
              if (user == null)
              {
                user = new User
                {
                  Id = Guid.NewGuid(),
                  Username = Username
                };
              }

              user.DeviceId = Guid.Parse(authenticateResponse.Response.DeviceId);
              user.DeviceVerification = authenticateResponse.Response.DeviceVerification;
              user.RememberMe = RememberMe;
              await _userService.AddOrUpdateAsync(user);

              // A biometric login that needed device verification clears the biometric
              // registration and asks for a password login; _setFingerprintOnLogin makes that next
              // login register biometrics again.
              if (_isFingerprintLogin)
              {
                await _settingsService.UpdateFingerprintUserAsync(default);
                ResetForm(false);
                Username = _rememberedUsername == user.Username ? user.Username.MaskUsername() : user.Username;
                _setFingerprintOnLogin = true;
                await ShowLoginErrorAsync(
                  $"{_biometricLoginName} for your account has been reset. Please log in with your User ID and Password to re-enable {_biometricLoginName}.",
                  $"Enable {_biometricLoginName}"
                );
                return;
              }
            }
            else
            {
              await ShowLoginErrorAsync(authenticateResponse.Response.ResponseMessage);
              return;
            }
          }
          else
          {
            await ShowLoginErrorAsync(authenticateResponse.Response?.ResponseMessage);
            return;
          }
        }
        else if (IsMultiFactorAuthCodeFrame && IsLoggedIn)
        {
          var verifyResponse = await _userService.VerifyUpdateAuthFactorAsync(
            MultiFactorAuthCode, _multiFactorAuthMode, ShouldTrustDevice, MakeDefaultAuthMode);

          if (verifyResponse.IsSuccessStatusCode && verifyResponse.Response.WasCodeValid)
          {
            await NavigateToHomeBankingPageAsync();
          }
          else if (verifyResponse.StatusCode == HttpStatusCode.Forbidden)
          {
            await LoginTimeoutAsync();
          }
          else
          {
            await ShowErrorAsync(verifyResponse.Response?.ResponseMessage, "");
          }

          IsBusy = false;
          return;
        }
        else if (IsMultiFactorAuthCodeFrame && _isFingerprintLogin)
        {
          await DoFingerprintLoginAsync(user);

          return;
        }
        else if (ActiveFrame == ActiveFrameType.AddNewAuthFactor)
        {
          ApiResponse<UpdateAuthFactorResponse> responseTask;

          if (IsLoggedIn)
          {
            responseTask = await _userService.UpdateAuthFactorAsync(NewAuthFactor.AuthMode, NewAuthFactor.ContactPoint);
          }
          else
          {
            responseTask = await _userService.ForcedUpdateAuthFactorAsync(
              username: user?.Username ?? _unmaskedUsername,
              password: Password,
              requestedAuthMode: NewAuthFactor.AuthMode,
              deviceId: user?.DeviceId,
              deviceVerification: user?.DeviceVerification,
              tempDeviceKey: _tempDeviceKey,
              fingerprint: _isFingerprintLogin ? _settingsService.Settings.UniqueAppId : null,
              contactPoint: NewAuthFactor.ContactPoint
            );
          }

          if (responseTask.IsSuccessStatusCode &&
            (responseTask.Response?.CouldSendCode ?? false))
          {
            _multiFactorAuthMode = NewAuthFactor.AuthMode;

            RequestMultiFactorAuthCode();
          }
          else if (responseTask.HasResponse)
          {
            await ShowErrorAsync(responseTask.Response.ResponseMessage, "");
          }
          else if (responseTask.StatusCode == HttpStatusCode.Forbidden)
          {
            await LoginTimeoutAsync();
          }
          else
          {
            await ShowErrorAsync("Could not send verification code. Please try again or select a different method.", "");
          }

          IsBusy = false;
          return;
        }
        else if (ActiveFrame == ActiveFrameType.NewPassword)
        {
          ApiResponse<UpdateProfileResponse> changePasswordResponse;

          if (_isFingerprintLogin)
          {
            changePasswordResponse = await _userService.ChangePasswordFingerprintAsync(NewPassword, _settingsService.Settings.UniqueAppId);
          }
          else
          {
            changePasswordResponse = await _userService.ChangePasswordAsync(NewPassword, Password);
          }

          if (changePasswordResponse.IsSuccessStatusCode && changePasswordResponse.Response.WasSuccessful)
          {
            await NavigateToHomeBankingPageAsync();
          }
          else if (changePasswordResponse.StatusCode == HttpStatusCode.Forbidden)
          {
            await LoginTimeoutAsync();
          }
          else
          {
            await ShowErrorAsync(changePasswordResponse.Response?.ResponseMessage, "");
          }

          IsBusy = false;
          return;
        }

        // A known device logs in with its stored credentials. UniqueAppId is sent only when
        // biometric registration is pending.
        if (user != null)
        {
          var fingerprintUserId = _setFingerprintOnLogin
            ? _settingsService.Settings.UniqueAppId
            : null;

          // Only the code frame has a meaningful code; elsewhere any stale code is cleared before
          // the request.
          if (ActiveFrame != ActiveFrameType.MultiFactorAuthCode)
          {
            MultiFactorAuthCode = null;
          }

          var response = await _userService.LoginAsync(username, Password, user.DeviceId, user.DeviceVerification,
            fingerprintUserId, MultiFactorAuthCode, _multiFactorAuthMode, ShouldTrustDevice, MakeDefaultAuthMode);

          await ReadLoginResponseAsync(user, response, false);
        }
        else if (IsLoginFrame)
        {
          var response = await _userService.VerifyPasswordAsync(username, Password);
          if (response.IsSuccessStatusCode)
          {
            if (response.Response.IsPasswordCorrect)
            {
              if (response.Response.MultiFactorAuthentication?.IsRequired ?? false)
              {
                await ProcessMultiFactorAuthOptionsAsync(response.Response, response.Response.ResponseMessage, response.Response.SecurityQuestion);
              }
              else
              {
                AskSecurityQuestion(response.Response.SecurityQuestion);
              }
            }
            else
            {
              await ShowLoginErrorAsync(response.Response.ResponseMessage);
              // Clears the wrong password; this also re-enables the biometric button.
              Password = string.Empty;
            }
          }
          else
          {
            await ShowLoginErrorAsync();
          }
        }
      }
      // Early returns above leave IsBusy false themselves, through ShowLoginErrorAsync, or through
      // DoFingerprintLoginAsync.
      IsBusy = false;
    }

    private DelegateCommand _fingerprintCommand;
    /// <summary>
    /// Disabled while busy or while a biometric prompt is open, so the system prompt cannot be
    /// opened twice.
    /// </summary>
    public DelegateCommand FingerprintCommand => _fingerprintCommand ?? (_fingerprintCommand = new DelegateCommand(ExecuteFingerprintCommand, () => IsNotBusy && !IsPrompting).ObservesProperty(() => IsNotBusy).ObservesProperty(() => IsPrompting));
    private async void ExecuteFingerprintCommand()
    {
      await ExecuteFingerprintCommandAsync();
    }
    /// <summary>
    /// Prompts for biometrics for the registered user and handles the outcomes: success logs in,
    /// too many attempts clears the registration, and a locked-out sensor asks for the device
    /// passcode.
    /// </summary>
    private async Task ExecuteFingerprintCommandAsync()
    {
      var user = await _userService.GetByIdAsync(_settingsService.Settings.FingerprintUserId);
      if (user != null)
      {
        ChangeCredentialsIfDemo(user.Username);

        ((App)Application.Current).ShouldBlurOnHide = false;
        IsPrompting = true;
        var result = await _fingerprint.AuthenticateAsync(
          new AuthenticationRequestConfiguration(_biometricLoginName,
            $"Log in as {user.Username.MaskUsername()} to view your accounts")
          {
            FallbackTitle = string.Empty
          }
        );
        ((App)Application.Current).ShouldBlurOnHide = true;
        IsPrompting = false;

        if (result.Authenticated)
        {
          await DoFingerprintLoginAsync(user);
        }
        else if (result.Status == FingerprintAuthenticationResultStatus.TooManyAttempts)
        {
          await PageDialogService.DisplayAlertAsync(
            string.Empty,
            $"You have reached the maximum number of attempts to sign in with {_biometricLoginName}. Please log in with your User ID and Password to enable {_biometricLoginName}.",
            "Ok");

          // Clears the registration and sets _setFingerprintOnLogin so the next password login
          // re-registers biometrics.
          await _settingsService.UpdateFingerprintUserAsync(default);
          _setFingerprintOnLogin = true;
        }
        else if (result.Status == FingerprintAuthenticationResultStatus.NotAvailable)
        {
          // AllowAlternativeAuthentication lets the device passcode unlock the biometric sensor
          // again.
          var passcodeResult = await _fingerprint.AuthenticateAsync(
            new AuthenticationRequestConfiguration(
                _biometricLoginName, $"{_biometricLoginName} disabled due to failed attempts.\nEnter passcode to re-enable {_biometricLoginName}.")
            {
              FallbackTitle = string.Empty,
              AllowAlternativeAuthentication = true
            });

          if (passcodeResult.Status == FingerprintAuthenticationResultStatus.UnknownError)
          {
            await PageDialogService.DisplayAlertAsync(
              string.Empty,
              $"{_biometricLoginName} has been disabled. Please go to the Settings app and re-enable {_biometricLoginName}.",
              "Ok");
          }
        }
      }
      else
      {
        // The registered biometric user is no longer stored locally, so a password login is needed
        // to set it up again.
        _setFingerprintOnLogin = true;
        await PageDialogService.DisplayAlertAsync(
          $"Enable {_biometricLoginName}",
          $"Please log in with your User ID and Password to enable {_biometricLoginName}.",
          "OK");
      }
    }

    private async Task DoFingerprintLoginAsync(User user)
    {
      IsBusy = true;

      // Keeps the code only when it was entered on the code frame; a fresh biometric prompt sends
      // none.
      if (ActiveFrame != ActiveFrameType.MultiFactorAuthCode)
      {
        MultiFactorAuthCode = null;
      }

      var response = await _userService.FingerprintLoginAsync(
        user.Username,
        _settingsService.Settings.UniqueAppId,
        user.DeviceId,
        user.DeviceVerification,
        MultiFactorAuthCode, _multiFactorAuthMode, ShouldTrustDevice, MakeDefaultAuthMode);

      await ReadLoginResponseAsync(user, response, true);

      IsBusy = false;
    }

    /// <summary>
    /// Reads any login response. Valid logins save the user, start the session and go on to a new
    /// password, adding factors, or home banking. A valid user on an unknown device goes to MFA or
    /// the security question. Other failures reset the form, keeping the username.
    /// </summary>
    private async Task ReadLoginResponseAsync(User user, ApiResponse<LoginResponse> response, bool isFingerprintLogin)
    {
      if (response.IsSuccessStatusCode)
      {
        // Set only when the call itself succeeded, so later LoginCommand branches know which
        // endpoint family to use.
        _isFingerprintLogin = isFingerprintLogin;

        if (response.Response.IsLoginValid)
        {
          user.LastLogin = DateTime.UtcNow;
          user.RememberMe = RememberMe;
          await _userService.AddOrUpdateAsync(user);

          // Password logins with a pending biometric setup store this user as the biometric user.
          if (!isFingerprintLogin && _setFingerprintOnLogin)
          {
            await _settingsService.UpdateFingerprintUserAsync(user.Id);
          }

          _sessionService.Update(response.Response.Session, response.Response.Permissions, response.Response.BankingMenu, response.Response.UrlCatalog);
          RaisePropertyChanged(nameof(IsLoggedIn));

          if (response.Response.NeedsNewPassword)
          {
            RequestNewPassword();
          }
          else if (response.Response.MultiFactorAuthentication?.ShouldAddFactors ?? false)
          {
            MultiFactorAuth = response.Response.MultiFactorAuthentication;
            RequestAuthenticationMode();
          }
          else
          {
            await NavigateToHomeBankingPageAsync();
          }
        }
        else if (response.Response.IsUserValid && !response.Response.IsDeviceValid)
        {
          if (response.Response.MultiFactorAuthentication?.IsRequired ?? false)
          {
            await ProcessMultiFactorAuthOptionsAsync(response.Response, response.Response.ResponseMessage, response.Response.SecurityQuestion);
          }
          else
          {
            AskSecurityQuestion(response.Response.SecurityQuestion);
          }
        }
        else
        {
          // A known user and device that still need MFA get the code prompt; IsInvalid marks a
          // rejected code and just shows the server message.
          if (response.Response.IsUserValid && response.Response.IsDeviceValid &&
              (response.Response.MultiFactorAuthentication?.IsRequired ?? false))
          {
            if (response.Response.MultiFactorAuthentication.IsInvalid)
            {
              await ShowLoginErrorAsync(response.Response.ResponseMessage);
            }
            else
            {
              await ProcessMultiFactorAuthOptionsAsync(response.Response, response.Response.ResponseMessage);
            }
          }
          else
          {
            // A failed biometric login clears the biometric registration so the auto-prompt stops
            // repeating.
            if (isFingerprintLogin)
            {
              _isFingerprintLogin = false;
              await _settingsService.UpdateFingerprintUserAsync(default);
            }

            ResetForm(true);
            await ShowLoginErrorAsync(response.Response.ResponseMessage);
          }
        }
      }
      else
      {
        await ShowLoginErrorAsync();
      }
    }

    public enum ActiveFrameType
    {
      Login,
      SecurityQuestion,
      SelectAuthMode,
      MultiFactorAuthCode,
      NewPassword,
      AddNewAuthFactor
    }

    /// <summary>
    /// Needs a non-null question; the number is sent back with the answer.
    /// </summary>
    private void AskSecurityQuestion(SecurityQuestion question)
    {
      SecurityQuestion = question.SecurityQuestionText;
      _securityQuestionNum = question.SecurityQuestionNum;
      ActiveFrame = ActiveFrameType.SecurityQuestion;
    }

    /// <summary>
    /// Fills in the default message and an empty caption, and clears busy before the alert so the
    /// form is usable again once it closes.
    /// </summary>
    private async Task ShowLoginErrorAsync(string error = null, string caption = null)
    {
      error = error ?? "There was a problem logging you in. Please try again.";
      caption = caption ?? string.Empty;

      IsBusy = false;
      await PageDialogService.DisplayAlertAsync(caption, error, "OK");
    }
    #endregion
  }
}
