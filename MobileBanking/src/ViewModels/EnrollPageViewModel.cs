/*
 * Drives the enrollment form. The constructor loads three groups of security questions and the
 * limits from settings. Most properties are plain bound fields, and a few raise change events for
 * derived text. The overlay command shows one shared picker for either a security image or one of
 * the three question groups, and it also stores the question picked there. The enroll command
 * validates the form, sends one request, saves the local user record and, when the server logged
 * the user in, the session. It then either hands off for multi-factor authentication, opens the
 * home banking page, or shows the server's errors.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Enroll;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Events;
using MobileBanking.Extensions;
using MobileBanking.Helpers;
using MobileBanking.Models;
using MobileBanking.Models.Entity;
using MobileBanking.Services;
using MobileBanking.Validators;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using ValidationResult = FluentValidation.Results.ValidationResult;

namespace MobileBanking.ViewModels
{
	/// <summary>
	/// Inherits navigation, dialogs, IsBusy/IsNotBusy and ShowErrorAsync from BaseDialogViewModel,
	/// and passes itself to EnrollPageValidator for validation.
	/// </summary>
	public class EnrollPageViewModel : BaseDialogViewModel
	{
		#region Private readonly fields
		private readonly IUserService _userService;
		private readonly ISettingsService _settingsService;
		private readonly ISessionService _sessionService;
		private readonly IEventAggregator _eventAggregator;
		private readonly EnrollPageValidator _validator;

		/// <summary>
		/// These three lists back both the overlay picker and the group lookup in
		/// ExecuteOverlayCommand, so a question's group is known by which list holds that instance.
		/// </summary>
		private readonly ObservableCollection<SecurityQuestion> _firstSecurityQuestions;
		private readonly ObservableCollection<SecurityQuestion> _secondSecurityQuestions;
		private readonly ObservableCollection<SecurityQuestion> _thirdSecurityQuestions;
		#endregion

		#region Private fields
		private string _accountNumber;
		private FormattedString _accountNumberTooltip;
		private int _accountNumberMaxLength;
		private string _lastName;
		private string _last4SsnEntry;
		private string _emailAddress;
		private string _emailAddressRepeat;
		private string _username;
		private SvgImageSource _checkUsernameResultSource;
		/// <summary>
		/// Starts as a single space rather than null, so the tooltip is non-empty before any
		/// username check runs.
		/// </summary>
		private FormattedString _usernameTooltip = " ";
		private DelegateCommand _checkUsernameCommand;
		private string _password;
		private string _passwordTooltip;
		private int _passwordMaxLength;
		private string _passwordRepeat;
		private SecurityQuestion _firstSecurityQuestion;
		private string _firstSecurityAnswer;
		private SecurityQuestion _secondSecurityQuestion;
		private string _secondSecurityAnswer;
		private SecurityQuestion _thirdSecurityQuestion;
		private string _thirdSecurityAnswer;
		private ObservableCollection<SecurityQuestion> _overlaySecurityQuestions;
		private SecurityQuestion _overlaySecurityQuestion;
		private ObservableCollection<ObservableSecurityImage> _securityImages;
		private ObservableSecurityImage _securityImage;
		private ImageSource _securityImageSource;
		private double _securityImageOpacity;
		private DelegateCommand<string> _overlayCommand;
		private DelegateCommand _closeOverlayCommand;
		private bool _isOverlayVisible;
		private bool _isSecurityImageOverlayVisible;
		private DelegateCommand _enrollCommand;
		#endregion

		#region Constructor
		public EnrollPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ISettingsService settingsService,
			IUserService userService, ISessionService sessionService, IEventAggregator eventAggregator) : base(navigationService, pageDialogService)
		{
			_userService = userService;
			_settingsService = settingsService;
			_sessionService = sessionService;
			_eventAggregator = eventAggregator;

			_validator = new EnrollPageValidator(settingsService);

			_firstSecurityQuestions = new ObservableCollection<SecurityQuestion>(settingsService.GetSecurityQuestionsByNumber(SecurityQuestionGroup.First));
			_secondSecurityQuestions = new ObservableCollection<SecurityQuestion>(settingsService.GetSecurityQuestionsByNumber(SecurityQuestionGroup.Second));
			_thirdSecurityQuestions = new ObservableCollection<SecurityQuestion>(settingsService.GetSecurityQuestionsByNumber(SecurityQuestionGroup.Third));

			Title = "Enroll";

			var settings = settingsService.Settings;

			// RequireSecurityQuestions is computed from settings and has no setter, so it is
			// raised once here for any binding made before construction finished.
			RaisePropertyChanged(nameof(RequireSecurityQuestions));
			// Item2 is the upper bound of the account format's length range; for a range of (8,
			// 12) the entry is capped at 12 characters.
			AccountNumberMaxLength = settings.ControlAccountFormat.GetLengthRange().Item2;
			AccountNumberTooltip = settings.ControlAccountFormat.GetFormattedTooltip();
			PasswordMaxLength = settings.PasswordLengthMax;
			PasswordTooltip = settings.GetPasswordTooltip();

			SecurityImages = WellKnownData.SecurityImages.Collection;
			// Until an image is chosen, a placeholder picture is shown at 0.75 opacity; the
			// SecurityImage setter keeps these two values in step.
			SecurityImageSource = ImageSource.FromResource("MobileBanking.Resources.cancel.png");
			SecurityImageOpacity = .75;
		}
		#endregion

		#region Public properties

		public string AccountNumber
		{
			get => _accountNumber;
			set => SetProperty(ref _accountNumber, value);
		}

		public FormattedString AccountNumberTooltip
		{
			get => _accountNumberTooltip;
			set => SetProperty(ref _accountNumberTooltip, value);
		}

		public int AccountNumberMaxLength
		{
			get => _accountNumberMaxLength;
			set => SetProperty(ref _accountNumberMaxLength, value);
		}

		public string LastName
		{
			get => _lastName;
			set => SetProperty(ref _lastName, value);
		}

		public string Last4SsnEntry
		{
			get => _last4SsnEntry;
			// Last4Ssn is derived from this text, so its change event is raised whenever the text
			// changes.
			set => SetProperty(ref _last4SsnEntry, value, () => RaisePropertyChanged(nameof(Last4Ssn)));
		}

		/// <summary>
		/// Yields null when the entry is not an integer, for example empty or "12a4". "0123" gives
		/// 123, so leading zeros are lost.
		/// </summary>
		public int? Last4Ssn => int.TryParse(_last4SsnEntry, out var result) ? result : (int?) null;

		public string EmailAddress
		{
			get => _emailAddress;
			set => SetProperty(ref _emailAddress, value);
		}

		public string EmailAddressRepeat
		{
			get => _emailAddressRepeat;
			set => SetProperty(ref _emailAddressRepeat, value);
		}

		public string Username
		{
			get => _username;
			set => SetProperty(ref _username, value);
		}

		public SvgImageSource CheckUsernameResultSource
		{
			get => _checkUsernameResultSource;
			set => SetProperty(ref _checkUsernameResultSource, value);
		}

		public FormattedString UsernameTooltip
		{
			get => _usernameTooltip;
			set => SetProperty(ref _usernameTooltip, value);
		}

		public DelegateCommand CheckUsernameCommand
		{
			get
			{
				// Created lazily and cached, and it can run only while IsNotBusy is true.
				return _checkUsernameCommand ?? (_checkUsernameCommand = new DelegateCommand(ExecuteCheckUsernameCommand)
					.ObservesCanExecute(() => IsNotBusy));
			}
		}

		void ExecuteCheckUsernameCommand()
		{
			// Starts the username check without awaiting it, so the command returns at once and
			// the icon and tooltip update when the call completes.
			var unused = CheckUsername(Username);
		}

		private async Task CheckUsername(string username)
		{
			var response = await _userService.CheckUsernameAsync(username);

			// A failed HTTP response changes nothing, so the icon and tooltip keep their previous
			// values.
			if (response.IsSuccessStatusCode)
			{
				if (response.Response.DoesUserExist)
				{
					CheckUsernameResultSource = SvgImageSource.FromResource("MobileBanking.Resources.error.svg");
					
					var formattedString = new FormattedString();
					formattedString.Spans.Add(new Span
					{
						Text = "User ID is already taken",
						ForegroundColor = WellKnownData.Colors.DarkRed
					});
					UsernameTooltip = formattedString;
				}
				else
				{
					CheckUsernameResultSource = SvgImageSource.FromResource("MobileBanking.Resources.checked.svg");

					var formattedString = new FormattedString();
					formattedString.Spans.Add(new Span
					{
						Text = "User ID is available",
						ForegroundColor = Color.Green
					});
					UsernameTooltip = formattedString;
				}
			}
		}

		public string Password
		{
			get => _password;
			set => SetProperty(ref _password, value);
		}

		public string PasswordTooltip
		{
			get => _passwordTooltip;
			set => SetProperty(ref _passwordTooltip, value);
		}

		public int PasswordMaxLength
		{
			get => _passwordMaxLength;
			set => SetProperty(ref _passwordMaxLength, value);
		}

		public string PasswordRepeat
		{
			get => _passwordRepeat;
			set => SetProperty(ref _passwordRepeat, value);
		}

		/// <summary>
		/// Questions count as required unless the settings mode is NotUsed.
		/// </summary>
		public bool RequireSecurityQuestions => _settingsService.Settings.SecurityQuestionMode != SecurityQuestionMode.NotUsed;

		public SecurityQuestion FirstSecurityQuestion
		{
			get => _firstSecurityQuestion;
			set => SetProperty(ref _firstSecurityQuestion, value, () => RaisePropertyChanged(nameof(FirstSecurityQuestionText)));
		}

		/// <summary>
		/// Shows a prompt until a question is chosen; the setter above raises this property's
		/// change event along with its own.
		/// </summary>
		public string FirstSecurityQuestionText => FirstSecurityQuestion?.SecurityQuestionText ?? "Tap to select First Security Question";


		public string FirstSecurityAnswer
		{
			get => _firstSecurityAnswer;
			set => SetProperty(ref _firstSecurityAnswer, value);
		}

		public SecurityQuestion SecondSecurityQuestion
		{
			get => _secondSecurityQuestion;
			set => SetProperty(ref _secondSecurityQuestion, value, () => RaisePropertyChanged(nameof(SecondSecurityQuestionText)));
		}

		public string SecondSecurityQuestionText => SecondSecurityQuestion?.SecurityQuestionText ?? "Tap to select Second Security Question";


		public string SecondSecurityAnswer
		{
			get => _secondSecurityAnswer;
			set => SetProperty(ref _secondSecurityAnswer, value);
		}

		public SecurityQuestion ThirdSecurityQuestion
		{
			get => _thirdSecurityQuestion;
			set => SetProperty(ref _thirdSecurityQuestion, value, () => RaisePropertyChanged(nameof(ThirdSecurityQuestionText)));
		}

		public string ThirdSecurityQuestionText => ThirdSecurityQuestion?.SecurityQuestionText ?? "Tap to select Third Security Question";

		public string ThirdSecurityAnswer
		{
			get => _thirdSecurityAnswer;
			set => SetProperty(ref _thirdSecurityAnswer, value);
		}

		public ObservableCollection<SecurityQuestion> OverlaySecurityQuestions
		{
			get => _overlaySecurityQuestions;
			set => SetProperty(ref _overlaySecurityQuestions, value);
		}

		public SecurityQuestion OverlaySecurityQuestion
		{
			get => _overlaySecurityQuestion;
			set => SetProperty(ref _overlaySecurityQuestion, value);
		}

		public ObservableCollection<ObservableSecurityImage> SecurityImages
		{
			get => _securityImages;
			set => SetProperty(ref _securityImages, value);
		}

		/// <summary>
		/// Choosing an image copies its picture into SecurityImageSource at full opacity. Clearing
		/// it only dims the view back to 0.75 and leaves the last picture in place.
		/// </summary>
		public ObservableSecurityImage SecurityImage
		{
			get => _securityImage;
			set
			{
				SetProperty(ref _securityImage, value);
				if (value != null)
				{
					SecurityImageSource = value.SecurityImageSource;
					SecurityImageOpacity = 1;
				}
				else
				{
					SecurityImageOpacity = .75;
				}
			}
		}

		public ImageSource SecurityImageSource
		{
			get => _securityImageSource;
			set => SetProperty(ref _securityImageSource, value);
		}

		public double SecurityImageOpacity
		{
			get => _securityImageOpacity;
			set => SetProperty(ref _securityImageOpacity, value);
		}

		public DelegateCommand<string> OverlayCommand
		{
			get
			{
				return _overlayCommand ?? (_overlayCommand = new DelegateCommand<string>(ExecuteOverlayCommand)
					.ObservesCanExecute(() => IsNotBusy));
			}
		}

		/// <summary>
		/// Acts as a toggle: each call flips IsOverlayVisible at the end, whatever the mode. When
		/// the overlay is closed, the mode picks what to show: "SecurityImage" shows images, and
		/// "1", "2" or "3" load that question group. Any other mode still opens the overlay with
		/// its previous content. When it is open, "SecurityQuestionSelected" stores the pick first,
		/// and any other mode just closes it.
		/// </summary>
		void ExecuteOverlayCommand(string overlayMode = null)
		{
			if (!IsOverlayVisible)
			{
				switch (overlayMode)
				{
					case "SecurityImage":
						IsSecurityImageOverlayVisible = true;
						break;
					case "1":
						IsSecurityImageOverlayVisible = false;
						OverlaySecurityQuestions = _firstSecurityQuestions;
						break;
					case "2":
						IsSecurityImageOverlayVisible = false;
						OverlaySecurityQuestions = _secondSecurityQuestions;
						break;
					case "3":
						IsSecurityImageOverlayVisible = false;
						OverlaySecurityQuestions = _thirdSecurityQuestions;
						break;
				}
			}
			else
			{
				if (overlayMode == "SecurityQuestionSelected")
				{
					// The pick is stored into whichever group's list holds it. Anything found in
					// neither the first nor the second list, null included, is assigned to the
					// third question.
					if (_firstSecurityQuestions.Contains(OverlaySecurityQuestion))
					{
						FirstSecurityQuestion = OverlaySecurityQuestion;
					}
					else if (_secondSecurityQuestions.Contains(OverlaySecurityQuestion))
					{
						SecondSecurityQuestion = OverlaySecurityQuestion;
					}
					else
					{
						ThirdSecurityQuestion = OverlaySecurityQuestion;
					}
				}
			}

			IsOverlayVisible = !IsOverlayVisible;
		}

		public DelegateCommand CloseOverlayCommand
		{
			get
			{
				// Not tied to IsNotBusy, so the overlay can be closed even while a request is
				// running.
				return _closeOverlayCommand ?? (_closeOverlayCommand = new DelegateCommand(ExecuteCloseOverlayCommand));
			}
		}

		void ExecuteCloseOverlayCommand()
		{
			IsOverlayVisible = false;
		}

		public bool IsOverlayVisible
		{
			get => _isOverlayVisible;
			set => SetProperty(ref _isOverlayVisible, value);
		}

		public bool IsSecurityImageOverlayVisible
		{
			get => _isSecurityImageOverlayVisible;
			// The question overlay is simply the opposite of the image overlay, so its change
			// event is raised together with this one.
			set => SetProperty(ref _isSecurityImageOverlayVisible, value, () => RaisePropertyChanged(nameof(IsSecurityQuestionOverlayVisible)));
		}

		public bool IsSecurityQuestionOverlayVisible => !_isSecurityImageOverlayVisible;

		public DelegateCommand EnrollCommand
		{
			get
			{
				return _enrollCommand ?? (_enrollCommand = new DelegateCommand(ExecuteEnrollCommand)
					.ObservesCanExecute(() => IsNotBusy));
			}
		}

		/// <summary>
		/// Declared async void because commands cannot await it. Validation failures show only the
		/// first error message and never set IsBusy.
		/// </summary>
		async void ExecuteEnrollCommand()
		{
			var validationResult = _validator.Validate(this);
			if (validationResult.IsValid)
			{
				// Setting IsBusy disables all three IsNotBusy-gated commands until the reset after
				// the response is handled.
				IsBusy = true;

				// Last4Ssn.Value needs the entry to have parsed as an integer. A question left
				// unselected is sent with id 0, as when security questions are not used.
				var enrollRequest = new EnrollRequest(WellKnownData.Header, AccountNumber, LastName, Last4Ssn.Value, EmailAddress, Username, Password, FirstSecurityQuestion?.SecurityQuestionId ?? 0,
					FirstSecurityAnswer, SecondSecurityQuestion?.SecurityQuestionId ?? 0, SecondSecurityAnswer, ThirdSecurityQuestion?.SecurityQuestionId ?? 0,
					ThirdSecurityAnswer, SecurityImage, DeviceInfo.Name, DeviceInfo.Platform.ToDeviceType(), WellKnownData.Version, DeviceInfo.VersionString);

				var response = await _userService.EnrollAsync(enrollRequest);

				if (response.IsSuccessStatusCode && response.Response.WasSuccessful)
				{
					// Reuses any stored user with this username and otherwise creates one with a
					// new id, so enrolling again on the same device updates the existing record.
					var user = await _userService.GetByUsernameAsync(Username);
					if (user == null)
					{
						// Add new user
						user = new User
						{
							Id = Guid.NewGuid(),
							Username = Username,
						};
					}

					// Guid.Parse throws if the server's DeviceId is not a valid GUID string.
					user.DeviceId = Guid.Parse(response.Response.DeviceId);
					user.DeviceVerification = response.Response.DeviceVerification;
					user.RememberMe = true;
					if (response.Response.IsLoggedIn)
					{
						// The login time is recorded only when the server reports that enrollment
						// also logged the user in.
						user.LastLogin = DateTime.UtcNow;
					}
					await _userService.AddOrUpdateAsync(user);

					// Runs after the user record is saved, so the fingerprint setting can see the
					// newly stored user.
					await _settingsService.UpdateFingerprintUserAsync();

					if (response.Response.IsLoggedIn)
					{
						// The session, permissions, menu and URL catalog are stored only when a
						// login happened; the home page branch below reads the same response
						// values.
						_sessionService.Update(response.Response.Session, response.Response.Permissions, response.Response.BankingMenu, response.Response.UrlCatalog);
					}

					// MFA is required
					if (response.Response.MultiFactorAuthentication?.IsRequired ?? false)
					{
						// The response and the plain password just entered are published to
						// EnrollEvent subscribers, and navigation then returns to the root page.
						_eventAggregator.GetEvent<EnrollEvent>().Publish(new EnrollEventPayload(response.Response, Password));

						await NavigationService.GoBackToRootAsync();
					}
					else
					{
						if (response.Response.IsLoggedIn)
						{
							var parameters = new NavigationParameters();
							// The login-bypass URL and the shared parameter text are joined first
							// and then used as a format string. Argument 0 is the session id and
							// argument 1 is the app's requested theme.
							parameters.Add("source", string.Format($"{response.Response.UrlCatalog.LoginBypassUrl}{WellKnownData.WebsiteUrls.LoginBypassParameters}", response.Response.Session.SessionId,
								AppInfo.RequestedTheme));

							// The second argument passed to GetHomeBankingPage is true on this
							// enrollment path, and the home page is chosen from the granted
							// permissions.
							await NavigationService.NavigateAsync(NavigationHelper.GetHomeBankingPage(response.Response.Permissions, true), parameters);
						}
						else
						{
							// Enrollment succeeded but no session exists, so the user is sent back
							// to the root page to log in by hand.
							await ShowErrorAsync("Your account was successfully registered! Unfortunately, the system could not log you in. Please try logging in from the main login page.", "Enrollment Successful");
							await NavigationService.GoBackToRootAsync();
						}
					}
				}
				else
				{
					// The null-conditional chain makes a missing response body or error list fall
					// through to the generic alert.
					if (response.Response?.Errors?.Count > 0)
					{
						var errorCount = response.Response.Errors.Count;

						// With two errors "A" and "B" this builds "Please correct the following
						// validation errors:", a blank line, then "• A" and "• B" on separate
						// lines. With one error the title drops the "s".
						var message = $"Please correct the following validation error{(errorCount > 1 ? "s" : string.Empty)}:{Environment.NewLine}{Environment.NewLine}";
						for (var i = 1; i <= errorCount; i++)
						{
							if (i != 1)
							{
								message += Environment.NewLine;
							}

							message += $"• {response.Response.Errors[i - 1].Message}";
						}

						await ShowErrorAsync(message, "Validation Error");
					}
					else
					{
						// Shows the server's ResponseMessage, or a fixed retry message when there
						// is no body.
						await PageDialogService.DisplayAlertAsync(string.Empty, response.Response?.ResponseMessage ?? "There was an error processing your request. Please try again.", "Close");
					}
				}

				// Reached after every handled response, success or failure, and re-enables the
				// commands.
				IsBusy = false;
			}
			else
			{
				await PageDialogService.DisplayAlertAsync(string.Empty, validationResult.Errors[0].ErrorMessage, "Close");
			}
		}
		#endregion
	}
}
