/*
 * Checks the first remote-deposit step: a positive amount below one million with at most two
 * decimals, a selected account that really exists, and both check photos taken.
 */
using FluentValidation;
using MobileBanking.Models;
using MobileBanking.ViewModels;

namespace MobileBanking.Validators
{
    public class RemoteDepositPage1Validator : AbstractValidator<RemoteDepositPage1ViewModel>
    {
        public RemoteDepositPage1Validator()
        {
            RuleFor(rdc => rdc.Amount)
                .NotEmpty()
                .ExclusiveBetween(0m, 1000000m)
                .SetValidator(new FluentValidation.Validators.ScalePrecisionValidator<RemoteDepositPage1ViewModel>(2, 8))
                .WithGlobalMessage("Please enter an amount.");

            RuleFor(rdc => rdc.SelectedAccount)
                .NotEmpty()
                .Must((MemberAccount account) => account?.HasAccount == true)
                .WithGlobalMessage("Please select an account.");

            // Combining both flags into one value lets a missing front or back photo produce the
            // same single message.
            RuleFor(rdc => rdc.HasFrontPhoto && rdc.HasBackPhoto)
                .Equal(true)
                .WithMessage("Please take a photo of the check.");
        }
    }
}
