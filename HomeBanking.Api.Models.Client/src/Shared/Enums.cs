using System;

namespace HomeBanking.Api.Models.Shared
{
    public enum ApplicationType
    {
        Agent,
        MobileBanking
    }

    public enum DeviceType
    {
        Unknown,
        Ios,
        Android,
        Uwp
    }

    [Flags]
    public enum AccountType
    {
    }

    public enum AdminType
    {
    }

    public enum ControlAccountFormat
    {
        ControlAndAccountNumberWithDecimal,
        ControlAndAccountNumberWithoutDecimal,
        AccountNumberWithDecimal,
        AccountNumberOnly
    }
}
