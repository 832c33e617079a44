/*
 * Checks the security entry on the authentication view model: it must be non-empty, with a prompt
 * worded for a code or an answer, and it must match the digit count when one is set.
 */
using FluentValidation;
using MobileBanking.ViewModels;

namespace MobileBanking.Validators
{
    public class AuthenticateUserValidator : AbstractValidator<AuthenticateUserViewModel>
    {
        public AuthenticateUserValidator()
        {
            RuleFor(vm => vm.SecurityEntry)
                .NotEmpty()
                .WithMessage(vm => $"Please enter {(vm.IsNumericEntry ? "the Verification Code" : "your Answer")}.")
                .Length(vm => vm.MultiFactorAuthDigits)
                .WithMessage(vm => $"Verification Code must be {vm.MultiFactorAuthDigits} digits.")
                .When(vm => vm.MultiFactorAuthDigits > 0, ApplyConditionTo.CurrentValidator);
        }
    }
}
