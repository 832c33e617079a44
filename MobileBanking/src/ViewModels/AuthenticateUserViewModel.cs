/*
 * Drives a login dialog that collects a second factor. It switches between an entry frame that
 * asks for a code or a security answer and a mode list where the user picks another factor. A
 * derived class calls InitializeAuth with the username, temporary device key, optional security
 * question and optional multi-factor data; it builds the sorted factor list and opens one of the
 * two frames. Picking a factor may ask the user service to send a code before returning to entry.
 * _authMode and _authFactor are shared state read by the prompt, back navigation and the factor
 * picker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using Prism.Commands;
using Prism.Services;
using Prism.Navigation;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Security;
using MobileBanking.Models;
using MobileBanking.Services;
using MobileBanking.Validators;
using MobileBanking.Extensions;

namespace MobileBanking.ViewModels
{
    /// <summary>
    /// Abstract because ExecuteFinishLoginCommand is empty here, so a derived class supplies what
    /// finishing the login does.
    /// </summary>
    public abstract class AuthenticateUserViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Set only in InitializeAuth, where the security question counts as one of the choices; it
        /// gates CanSelectAuthMode.
        /// </summary>
        private bool _hasMultipleAuthModes;
        protected AuthenticateUserValidator _validator;
        private string _prompt;
        private bool _isResponseFrame;
        private SecurityQuestion _securityQuestion;
        private MultiFactorAuthentication _multiFactorAuth;
        private IOrderedEnumerable<ObservableAuthFactor> _multiFactorAuthFactors;
        private int _multiFactorAuthDigits;
        private string _securityEntry;
        private bool _makeDefaultAuthMode;
        private DelegateCommand _selectAuthModeCommand;
        private DelegateCommand _makeDefaultAuthModeCommand;
        private bool _canBypassAuthModeSelection;
        private DelegateCommand _finishLoginCommand;
        protected string _username;
        protected string _tempDeviceKey;
        protected AuthenticationMode _authMode;
        protected AuthenticationFactor _authFactor;
        protected IUserService _userService;

        protected AuthenticateUserViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IUserService userService) : base(navigationService, pageDialogService)
        {
            _userService = userService;
            _validator   = new AuthenticateUserValidator();
        }

        protected virtual void InitializeAuth(string username, string tempDeviceKey, SecurityQuestion secQuestion, MultiFactorAuthentication mfa)
        {
            _username      = username;
            _tempDeviceKey = tempDeviceKey;

            // Wraps each factor from mfa for binding; with no mfa the list starts empty, so a lone
            // security question still yields one entry.
            var multiFactorAuthFactors = mfa?.Factors.Select(factor => new ObservableAuthFactor(factor)).ToList() ?? new List<ObservableAuthFactor>();

            if (secQuestion != null)
            {
                SecurityQuestion = secQuestion;

                // The security question joins the list as a parameterless ObservableAuthFactor, so
                // it can be picked like any factor and counts toward _hasMultipleAuthModes.
                multiFactorAuthFactors.Add(new ObservableAuthFactor());
            }

            // Example: two factors plus a security question give a count of 3 and enable mode
            // switching; a lone security question gives 1 and disables it.
            _hasMultipleAuthModes = multiFactorAuthFactors.Count > 1;

            MultiFactorAuth        = mfa;
            // Factors are shown sorted by Priority; OrderBy is stable, so factors with equal
            // priority keep their list order, with the security question after the others.
            MultiFactorAuthFactors = multiFactorAuthFactors.OrderBy(factor => factor.Priority);

            // With no mfa, the mode falls to the enum's default value and _authFactor below stays
            // null.
            _authMode   = mfa?.CurrentMode ?? default;
            // Null when no factor matches the current mode; RequestAuthEntry then sets the digit
            // count to 0.
            _authFactor = mfa?.Factors.FirstOrDefault(factor => factor.Mode == _authMode);

            // Holds mfa.CouldNotSendCode, so true here means the server reported that no code was
            // sent.
            bool wasCodeSent = mfa?.CouldNotSendCode ?? false; ;

            // && binds tighter than ||, so the mode list opens when no mode is current yet factors
            // exist, or whenever sending failed. Example: mode None with two factors opens the
            // list, while mode Sms with a successful send goes straight to entry.
            if (_authMode == AuthenticationMode.None && mfa?.Factors.Count > 0 || wasCodeSent)
            {
                if (wasCodeSent)
                {
                    // The alert is queued on the main thread and not awaited, so the mode list
                    // below is shown while the error dialog appears; the message reads
                    // _authFactor's contact point.
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await ShowErrorAsync($"Could not send verification code to {_authFactor.MaskedContactPoint.MakeNonBreaking()}. Please select a different authentication mode.");
                    });
                }

                RequestAuthenticationMode();
            }
            else
            {
                RequestAuthEntry();
            }
        }

        /// <summary>
        /// Back from the mode list returns to entry for the current mode; back from the entry
        /// frame, or from the mode list when there is no mode to return to, leaves the page.
        /// </summary>
        protected override void ExecuteGoBackCommand(string animated)
        {
            if (IsResponseFrame || (_authMode == AuthenticationMode.None && SecurityQuestion == null))
            {
                base.ExecuteGoBackCommand(animated);
            }
            else
            {
                RequestAuthEntry();
            }
        }

        public string Prompt
        {
            get { return _prompt; }
            // ChooseAuthModePrompt only mirrors Prompt, so it is re-raised here and views bound to
            // either one refresh.
            set { SetProperty(ref _prompt, value, () => RaisePropertyChanged(nameof(ChooseAuthModePrompt))); }
        }

        public string ChooseAuthModePrompt => Prompt;

        public bool IsResponseFrame
        {
            get { return _isResponseFrame; }
            // CanSelectAuthMode depends on this flag, so it is re-raised on each change.
            set { SetProperty(ref _isResponseFrame, value, () => RaisePropertyChanged(nameof(CanSelectAuthMode))); }
        }

        /// <summary>
        /// The option to switch modes appears only on the entry frame, and only when there is
        /// another factor to switch to.
        /// </summary>
        public bool CanSelectAuthMode => IsResponseFrame && _hasMultipleAuthModes;

        public SecurityQuestion SecurityQuestion
        {
            get { return _securityQuestion; }
            set { SetProperty(ref _securityQuestion, value); }
        }

        public MultiFactorAuthentication MultiFactorAuth
        {
            get { return _multiFactorAuth; }
            set { SetProperty(ref _multiFactorAuth, value); }
        }
        
        public IOrderedEnumerable<ObservableAuthFactor> MultiFactorAuthFactors
        {
            get { return _multiFactorAuthFactors; }
            set { SetProperty(ref _multiFactorAuthFactors, value); }
        }

        public int MultiFactorAuthDigits
        {
            get { return _multiFactorAuthDigits; }
            // IsNumericEntry, EntryPrompt and EntryKeyboard all derive from the digit count, so
            // each change re-raises all three.
            set { SetProperty(ref _multiFactorAuthDigits, value, () => {
                      RaisePropertyChanged(nameof(IsNumericEntry));
                      RaisePropertyChanged(nameof(EntryPrompt));
                      RaisePropertyChanged(nameof(EntryKeyboard));
                  });
            }
        }

        /// <summary>
        /// A factor with more than zero digits gets a numeric keyboard and the code prompt; zero,
        /// as with no factor, gets plain text and the answer prompt.
        /// </summary>
        public bool IsNumericEntry => MultiFactorAuthDigits > 0;

        public string EntryPrompt => IsNumericEntry ? "Enter the code" : "Enter your answer";

        public Keyboard EntryKeyboard => IsNumericEntry ? Keyboard.Numeric : Keyboard.Plain;

        public string SecurityEntry
        {
            get { return _securityEntry; }
            set { SetProperty(ref _securityEntry, value); }
        }

        public bool MakeDefaultAuthMode 
        {
            get { return _makeDefaultAuthMode; }
            set { SetProperty(ref _makeDefaultAuthMode, value); }
        }

        public DelegateCommand SelectAuthModeCommand => _selectAuthModeCommand ?? (_selectAuthModeCommand = new DelegateCommand(ExecuteSelectAuthModeCommand));

        void ExecuteSelectAuthModeCommand()
        {
            RequestAuthenticationMode();
        }

        public DelegateCommand MakeDefaultAuthModeCommand => _makeDefaultAuthModeCommand ?? (_makeDefaultAuthModeCommand = new DelegateCommand(ExecuteMakeDefaultAuthModeCommand));

        void ExecuteMakeDefaultAuthModeCommand()
        {
            MakeDefaultAuthMode = !MakeDefaultAuthMode;
        }

        public bool CanBypassAuthModeSelection
        {
            get { return _canBypassAuthModeSelection; }
            set { SetProperty(ref _canBypassAuthModeSelection, value); }
        }

        public DelegateCommand FinishLoginCommand  => _finishLoginCommand ?? (_finishLoginCommand = new DelegateCommand(ExecuteFinishLoginCommand));

        /// <summary>
        /// Empty here, so FinishLoginCommand does nothing unless a derived class overrides this.
        /// </summary>
        public virtual void ExecuteFinishLoginCommand()
        {

        }

        protected void RequestAuthEntry()
        {
            // Set first so the prompt below can embed the count. Example: a 6-digit Sms factor
            // yields "Please enter the 6-digit verification code sent to" followed by its masked
            // contact point.
            MultiFactorAuthDigits = _authFactor?.NumberOfDigits ?? 0;

            var prompt = "";

            // The Email, Sms and SmsAlternate branches and the default branch read _authFactor, so
            // a factor must be set for those modes; None reads SecurityQuestion, which must be
            // set.
            switch (_authMode)
            {
                case AuthenticationMode.Email:
                case AuthenticationMode.Sms:
                case AuthenticationMode.SmsAlternate:
                    prompt = $"Please enter the {MultiFactorAuthDigits}-digit verification code sent to {_authFactor.MaskedContactPoint.MakeNonBreaking()}.";
                    break;
                case AuthenticationMode.Totp:
                    prompt = $"Please get a one-time passcode from your Authenticator app.";
                    break;
                case AuthenticationMode.None:
                    prompt = SecurityQuestion.SecurityQuestionText;
                    break;
                default:
                    // Only this branch reads MaskedContactPoint with ?., so a null contact point
                    // leaves a blank in the text.
                    prompt = $"Please enter the verification code {_authFactor.MaskedContactPoint?.MakeNonBreaking()} below.";
                    break;
            }

            Prompt = prompt;

            // Clears any earlier answer so each entry frame starts blank, then shows the entry
            // frame.
            SecurityEntry   = null;
            IsResponseFrame = true;
        }

        protected void RequestAuthenticationMode()
        {
            // Leaves _authMode and _authFactor unchanged, so back navigation from the list returns
            // to entry for the previous mode.
            Prompt          = "Select an authentication mode";
            IsResponseFrame = false;
        }

        private DelegateCommand<ObservableAuthFactor> _authModeSelectedCommand;
        public DelegateCommand<ObservableAuthFactor> AuthModeSelectedCommand => _authModeSelectedCommand ?? (_authModeSelectedCommand = new DelegateCommand<ObservableAuthFactor>(ExecuteAuthModeSelectedCommand));

        /// <summary>
        /// Runs as async void from the command, so the command returns before any send completes.
        /// </summary>
        async void ExecuteAuthModeSelectedCommand(ObservableAuthFactor authFactor)
        {
            //send verification code to authentication factor
            bool wasCodeSent = false;

            string rm = null;

            // Totp codes come from the user's app and the security question needs nothing sent, so
            // both go straight to entry with no server call.
            if (authFactor.Mode == AuthenticationMode.Totp || authFactor.IsSecurityQuestion)
            {
                wasCodeSent = true;
            }
            else
            {
                // While busy, the inherited go-back and navigate commands are disabled because
                // they observe IsNotBusy.
                IsBusy = true;

                var response = await _userService.SendAuthCodeAsync(_username, _tempDeviceKey, authFactor.Mode);

                // A send counts only when the HTTP call succeeded and the body confirms it; rm
                // keeps the server's message, and a null rm makes ShowErrorAsync use its generic
                // text.
                wasCodeSent = response.IsSuccessStatusCode && response.Response.WasCodeSent;
                rm = response.Response?.ResponseMessage;

                IsBusy = false;
            }

            if (wasCodeSent)
            {
                _authMode         = authFactor.Mode;
                // The security question has no server factor, so _authFactor is cleared; otherwise
                // First finds the raw factor with the chosen mode and throws if none matches.
                _authFactor       = authFactor.IsSecurityQuestion ? null : MultiFactorAuth.Factors.First(factor => factor.Mode == _authMode);

                RequestAuthEntry();
            }
            else
            {
                // On failure the mode list stays open, so the user can pick another factor.
                await ShowErrorAsync(rm);
            }
        }
    }
}
