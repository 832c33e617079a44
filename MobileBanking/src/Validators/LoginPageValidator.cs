/*
 * Validates the login view model one screen step at a time: each rule applies only while
 * ActiveFrame names its step, so fields on hidden frames never raise errors. The username and
 * password, security answer, verification code, new contact point and new password are each
 * checked only on their own frame. Password complexity limits come from the injected Settings. The
 * contact point check also requires a ten-digit numeric phone number for the SMS modes.
 */
using FluentValidation;
using HomeBanking.Api.Models.Client;
using MobileBanking.Extensions;
using MobileBanking.Models.Entity;
using MobileBanking.ViewModels;

namespace MobileBanking.Validators
{
    public class LoginPageValidator : AbstractValidator<LoginPageViewModel>
    {
        public LoginPageValidator(Settings settings)
        {
            RuleFor(login => login.Username)
               .NotEmpty().WithMessage("Please enter your Username.")
               .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.Login);

            RuleFor(login => login.Password)
                .NotEmpty().WithMessage("Please enter your Password.")
                .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.Login);

            RuleFor(login => login.SecurityAnswer)
                .NotEmpty().WithMessage("Please enter your Answer.")
                .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.SecurityQuestion);

            // Length with one argument demands an exact length; with MultiFactorAuthDigits of 6,
            // "12345" fails with the digits message.
            RuleFor(login => login.MultiFactorAuthCode)
                .NotEmpty().WithMessage("Please enter the Verification Code.")
                .Length(login => login.MultiFactorAuthDigits).WithMessage(login => $"Verification Code must be {login.MultiFactorAuthDigits} digits.")
                .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.MultiFactorAuthCode);

            // Cascade Stop ends the chain at the first failing check, so an empty contact point
            // reports only the "Please enter" message and not a length error as well.
            RuleFor(login => login.NewAuthFactor.ContactPoint)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage(login => $"Please enter your {login.NewAuthFactor.ContactPointName.ToLower()}.")
                .Length(login => login.NewAuthFactor.MaxLength).WithMessage(login => $"{login.NewAuthFactor.ContactPointName.FirstCharToUpper()} must be {login.NewAuthFactor.MaxLength} digits.")
                .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.AddNewAuthFactor)
                .PhoneNumber()
                .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.AddNewAuthFactor && (login.NewAuthFactor.AuthMode == AuthenticationMode.Sms || login.NewAuthFactor.AuthMode == AuthenticationMode.SmsAlternate));

            // Password adds a length range and optional capital, number and special-character
            // checks, all driven by the settings values.
            RuleFor(login => login.NewPassword)
                .NotEmpty().WithMessage("Please enter your new Password.")
                .Password(settings.PasswordLengthMin, settings.PasswordLengthMax, settings.PasswordRequireCapital, settings.PasswordRequireNumber, settings.PasswordRequireSpecial)
                .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.NewPassword);

            // The rule targets the whole object because it compares two fields; a null NewPassword
            // fails the match check, since the null-conditional yields null rather than true.
            RuleFor(login => login)
                .Must(login => login.NewPassword?.Equals(login.NewPasswordRepeat) == true).WithMessage("Passwords must match.")
                .Must(login => login.NewPassword != login.Password).WithMessage("New Password cannot be the same as your current Password.")
                .When(login => login.ActiveFrame == LoginPageViewModel.ActiveFrameType.NewPassword);
        }
    }
}
