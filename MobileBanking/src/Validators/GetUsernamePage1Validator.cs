/*
 * Validates the first page of username retrieval with the same identity checks as enrollment. It
 * requires a numeric account number in the configured control format and a last name. It also
 * requires the last four SSN digits, both as a four-character entry and as a number.
 */
using FluentValidation;
using MobileBanking.Models;
using MobileBanking.Models.Entity;
using MobileBanking.Services;
using MobileBanking.ViewModels;

namespace MobileBanking.Validators
{
    public class GetUsernamePage1Validator : AbstractValidator<GetUsernamePage1ViewModel>
    {
        public GetUsernamePage1Validator(ISettingsService settingsService)
        {
            Settings settings = settingsService.Settings;

            RuleFor(getUsernamePage1 => getUsernamePage1.AccountNumber)
                .NotEmpty()
                .Must(can => int.TryParse(can, out _))
                    .WithMessage("'{PropertyName}' must be a number.")
                .ControlAccountNumber(settings.ControlAccountFormat);

            RuleFor(getUsernamePage1 => getUsernamePage1.LastName)
                .NotEmpty();

            RuleFor(getUsernamePage1 => getUsernamePage1.Last4SsnEntry)
                .NotEmpty()
                .Length(4)
                .WithName("Last 4 SSN");

            // NotEmpty rejects 0, so only 1 through 9999 pass.
            RuleFor(getUsernamePage1 => getUsernamePage1.Last4Ssn)
                .NotEmpty()
                .InclusiveBetween(1, 9999)
                .WithName("Last 4 SSN");
        }
    }
}
