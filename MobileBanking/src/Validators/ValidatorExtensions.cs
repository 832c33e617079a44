/*
 * Reusable rule-builder extensions shared by the validators. They give control account numbers a
 * fixed or ranged length and apply configurable password complexity. They also require exact
 * ten-digit phone numbers, and can replace every error message in a chain with one text.
 */
using FluentValidation;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Extensions;

namespace MobileBanking.Validators
{
    public static class ValidatorExtensions
    {
        public static IRuleBuilderOptions<T, string> ControlAccountNumber<T>(this IRuleBuilder<T, string> ruleBuilder, ControlAccountFormat controlAccountFormat)
        {
            (int minimumLength, int maximumLength) = controlAccountFormat.GetLengthRange();

            // When the format's range collapses to one value, an exact length is used, e.g. (8, 8)
            // becomes Length(8).
            if (minimumLength == maximumLength)
            {
                return ruleBuilder.Length(minimumLength);
            }

            return ruleBuilder.Length(minimumLength, maximumLength);
        }

        public static IRuleBuilderOptions<T, string> Password<T>(this IRuleBuilder<T, string> ruleBuilder, int passwordMin, int passwordMax, bool requireCapital, bool requireNumber, bool requireSpecial)
        {
            // Each enabled requirement chains another Matches onto rule, so each WithMessage
            // attaches only to the pattern just added.
            IRuleBuilderOptions<T, string> rule = ruleBuilder.Length(passwordMin, passwordMax);

            if (requireCapital)
            {
                rule = rule.Matches("[A-Z]").WithMessage("'Password' must contain a capital letter");
            }
            if (requireNumber)
            {
                rule = rule.Matches(@"\d").WithMessage("'Password' must contain a number");
            }
            if (requireSpecial)
            {
                rule = rule.Matches(@"[!\?@#\$%\^&\*\(\)\-_=\+\.,;:'""\/\\`~<>\[\]{}\|]").WithMessage("'Password' must contain a non-alphanumeric character.");
            }

            return rule;
        }

        public static IRuleBuilderOptions<T, TProperty> WithGlobalMessage<T, TProperty>(this IRuleBuilderOptions<T, TProperty> ruleOptions, string errorMessage)
        {
            return ruleOptions.Configure(rule =>
            {
                // The builder is set on the whole rule, so any failing validator in the chain
                // reports this same text.
                rule.MessageBuilder = context =>
                {
                    return errorMessage;
                };
            });
        }

        public static IRuleBuilderOptions<T, string> PhoneNumber<T>(this IRuleBuilder<T, string> ruleBuilder)
        {
            // "{PropertyName}" is filled in by FluentValidation; only exactly ten ASCII digits,
            // such as "5551234567", pass.
            return ruleBuilder.Length(10).Matches("^[0-9]+$").WithMessage("'{PropertyName}' is not a valid phone number.");
        }
    }
}
