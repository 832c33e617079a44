/*
 * Requires the disclosure page's phone number to be non-empty and to pass the PhoneNumber
 * extension rule, with the error text given through WithGlobalMessage.
 */
using FluentValidation;
using MobileBanking.Extensions;
using MobileBanking.ViewModels;

namespace MobileBanking.Validators
{
    public class DisclosurePageValidator : AbstractValidator<DisclosurePageViewModel>
    {
        public DisclosurePageValidator()
        {
            RuleFor(disclosure => disclosure.PhoneNumber)
                .NotEmpty()
                .PhoneNumber()
                .WithGlobalMessage("Please enter a valid phone number.");
        }
    }
}
