using System;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client
{
    /// <summary>
    /// Flag values are powers of two, so one member can combine kinds, for example Main | Joint =
    /// 3.
    /// </summary>
    [Flags]
    public enum MemberType
    {
        Main = 1,
        Joint = 2,
        Attached = 4
    }

    /// <summary>
    /// Tells whether a notification shows before or after login.
    /// </summary>
    public enum NotificationDisplay
    {
        BeforeLogin = 0,
        AfterLogin = 1
    }

    /// <summary>
    /// Values 0 to 2 line up with the three security question lists in
    /// SettingsResponse.SecurityQuestions.
    /// </summary>
    public enum SecurityQuestionGroup
    {
        First = 0,
        Second = 1,
        Third = 2
    }

    /// <summary>
    /// Security Question Mode flags used to determine if security questions are used, and if used, how often they should be used.
    /// </summary>
    public enum SecurityQuestionMode
    {
        /// <summary>
        /// Security questions are not used
        /// </summary>
        NotUsed = 0,
        /// <summary>
        /// Security questions are required for first login on a new device.  They are not required if multi factor authentication is used
        /// </summary>
        RequireFirstLoginIfNoMfa = 1,
        /// <summary>
        /// Security questions are required for the first login on a new session
        /// </summary>
        RequireFirstLogin = 2,
        /// <summary>
        /// Security questions are required on every login
        /// </summary>
        RequireEveryLogin = 3
    }

    /// <summary>
    /// Status of a remote deposit item.
    /// </summary>
    public enum RemoteDepositItemStatus
    {
        /// <summary>
        /// Unknown status
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Remote deposit item has been received but not processed
        /// </summary>
        Received = 1,
        /// <summary>
        /// Remote deposit item is pending processing by staff
        /// </summary>
        Pending = 2,
        /// <summary>
        /// Remote deposit item has been rejected
        /// </summary>
        Rejected = 3,
        /// <summary>
        /// Remote deposit item has been approved
        /// </summary>
        Approved = 4
    }

    /// <summary>
    /// Powers of two so levels combine as flags. None is zero, so it cannot be tested with HasFlag.
    /// </summary>
    [Flags]
    public enum AccessLevel
    {
        None = 0,
        ViewOnly = 1,
        TransferInOnly = 1 << 1, // 2
        Full = 1 << 2, // 4
        /// <summary>
        /// Equals 3, view plus transfer-in, without Full.
        /// </summary>
        ViewTransferIn = ViewOnly | TransferInOnly
    }

    /// <summary>
    /// Blacklisted is 4, not 3, so the values are not contiguous.
    /// </summary>
    public enum RemoteDepositUserStatus
    {
        Inactive = 0,
        NeedsApproval = 1,
        Active = 2,
        Blacklisted = 4
    }

    /// <summary>
    /// None (zero) is the default when no second factor is asked for.
    /// </summary>
    public enum AuthenticationMode
    {
        None = 0,
        Sms = 1,
        Totp = 2,
        Email = 3,
        SmsAlternate = 4
    }

    /// <summary>
    /// Starts at 1, so an unset value (0) matches no member.
    /// </summary>
    public enum DisclosureType
    {
        Enroll = 1,
        Statement = 2,
        TaxForm = 3,
        BillPay = 4,
        RemoteDeposit = 5
    }

    /// <summary>
    /// The device fields the device requests share; it has no device name.
    /// </summary>
    public interface IDeviceRequest : IRequest
    {
        DeviceType DeviceType { get; set; }
        Version AssemblyVersion { get; set; }
        string DeviceVersion { get; set; }
    }

    /// <summary>
    /// No explicit values, so MainOffice is 0 and is the default when not set.
    /// </summary>
    public enum LocationType
    {
        MainOffice,
        Branch,
        Atm,
        SharedBranch
    }

    /// <summary>
    /// Shared by login responses that may ask for a security question or a second factor.
    /// </summary>
    public interface IUserAuthenticationOptions
    {
        // SECURITY QUESTION
        Security.SecurityQuestion SecurityQuestion { get; set; }

        // MULTI FACTOR
        Security.MultiFactorAuthentication MultiFactorAuthentication { get; set; }
        /// <summary>
        /// Key from a login where no code was sent; it goes back in MultiFactorAuthRequest.
        /// </summary>
        string TempDeviceKey { get; set; }
    }
}
