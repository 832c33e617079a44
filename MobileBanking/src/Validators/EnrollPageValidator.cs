/*
 * Validates the enrollment form. Settings are read once when the validator is built and set the
 * account-number format and the password policy. The rules then check the identity fields, that
 * the email and password pairs match, and the security image. The three security question and
 * answer pairs are checked only when the model asks for them.
 */
using FluentValidation;
using HomeBanking.Api.Models.Client.Security;
using MobileBanking.Models;
using MobileBanking.Models.Entity;
using MobileBanking.Services;
using MobileBanking.ViewModels;
using System;

namespace MobileBanking.Validators
{
    public class EnrollPageValidator : AbstractValidator<EnrollPageViewModel>
    {
        public EnrollPageValidator(ISettingsService settingsService)
        {
            // Settings is read once here, so the format and password limits come from it when the
            // rules are built, not on each validation.
            Settings settings = settingsService.Settings;

            // The account number must parse as an Int32 before the configured control-account
            // format check: "12345" passes, but "12345678901" overflows and fails.
            RuleFor(enroll => enroll.AccountNumber)
                .NotEmpty()
                .Must(can => int.TryParse(can, out _))
                    .WithMessage("'{PropertyName}' must be a number.")
                .ControlAccountNumber(settings.ControlAccountFormat);

            RuleFor(enroll => enroll.LastName)
                .NotEmpty();

            // The raw entry must be exactly four characters, such as "0123"; the numeric Last4Ssn
            // below is checked separately under the same display name.
            RuleFor(enroll => enroll.Last4SsnEntry)
                .NotEmpty()
                .Length(4)
                .WithName("Last 4 SSN");

            // NotEmpty on a number rejects 0, so together with the range only 1 through 9999 pass.
            RuleFor(enroll => enroll.Last4Ssn)
                .NotEmpty()
                .InclusiveBetween(1, 9999)
                .WithName("Last 4 SSN");

            RuleFor(enroll => enroll.EmailAddress)
                .NotEmpty()
                .EmailAddress();

            RuleFor(enroll => enroll)
                .Must(enroll => enroll.EmailAddress?.Equals(enroll.EmailAddressRepeat, StringComparison.OrdinalIgnoreCase) ?? false)
                    .WithMessage("Email Addresses must match.");

            RuleFor(enroll => enroll.Username)
                .NotEmpty()
                .WithName("User ID");

            RuleFor(enroll => enroll.Password)
                .NotEmpty()
                .Password(
                    settings.PasswordLengthMin,
                    settings.PasswordLengthMax,
                    settings.PasswordRequireCapital,
                    settings.PasswordRequireNumber,
                    settings.PasswordRequireSpecial
                );

            // Unlike the email check, this comparison is case-sensitive, and a null Password
            // fails.
            RuleFor(enroll => enroll)
                .Must(enroll => enroll.Password?.Equals(enroll.PasswordRepeat) ?? false)
                    .WithMessage("Passwords must match.");

            // The six question and answer rules run only when RequireSecurityQuestions is true;
            // otherwise they are skipped.
            When(
                    enroll => enroll.RequireSecurityQuestions,
                    () =>
                    {
                        RuleFor(enroll => enroll.FirstSecurityQuestion)
                            .NotEmpty();

                        RuleFor(enroll => enroll.FirstSecurityAnswer)
                            .NotEmpty();

                        RuleFor(enroll => enroll.SecondSecurityQuestion)
                            .NotEmpty();

                        RuleFor(enroll => enroll.SecondSecurityAnswer)
                            .NotEmpty();

                        RuleFor(enroll => enroll.ThirdSecurityQuestion)
                            .NotEmpty();

                        RuleFor(enroll => enroll.ThirdSecurityAnswer)
                            .NotEmpty();
                    }
                );

            RuleFor(request => request.SecurityImage)
                .NotEmpty();
        }
    }
}
