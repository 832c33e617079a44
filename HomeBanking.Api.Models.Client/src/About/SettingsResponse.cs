using System.Collections.Generic;
using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Client.Entity; 

namespace HomeBanking.Api.Models.Client.About
{
    /// <summary>
    /// Response for settings request.  The settings and the request allow client applications to alter user experience for the CU.
    /// </summary>
    public class SettingsResponse : ClientResponse
    {
        /// <summary>
        /// Client application should update (full cache refresh) after a certain amount of time.
        /// </summary>
        public bool NeedsUpdate { get; set; }
        /// <summary>
        /// Credit Union name.  Used for displaying on Client Applications
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Control account format for this Core.  This is used to determine the format of account numbers that are returned for a member.
        /// Each control account format has their own logic of how to return account numbers.  
        /// E.g. A5 returns TType + PID + Suffix, Intuit returns full account number
        /// Zero - unknown control account format, Two - @vantage2 Control Account format, Three - Account Format 3, Five - Universal A5 format, Financial-Director-Online - Financial Director Online format, Cru - Finance Works
        /// </summary>
        public ControlAccountFormat ControlAccountFormat { get; set; }
        /// <summary>
        /// Option for security question behaviour.  This determines if we use security questions for user authentication and when.
        /// </summary>
        public SecurityQuestionMode SecurityQuestionMode { get; set; }
        /// <summary>
        /// The minimum password length for this credit union
        /// </summary>
        public int PasswordLengthMin { get; set; }
        /// <summary>
        /// The maximum password length for this credit union
        /// </summary>
        public int PasswordLengthMax { get; set; }
        /// <summary>
        /// If a capital letter is required for the user's password
        /// </summary>
        public bool PasswordRequireCapital { get; set; }
        /// <summary>
        /// If a number is required in the user's password
        /// </summary>
        public bool PasswordRequireNumber { get; set; }
        /// <summary>
        /// If a special character is required in the user's password
        /// </summary>
        public bool PasswordRequireSpecial { get; set; }
        /// <summary>
        /// Website for the Credit Union
        /// </summary>
        public string CUWebsite { get; set; }
        /// <summary>
        /// Email address for contacting the Credit Union.  Used for contact forms.
        /// </summary>
        public string CUContactEmail { get; set; }
        /// <summary>
        /// Phone number for contacting the Credit Union
        /// </summary>
        public string CUContactPhone { get; set; }
        /// <summary>
        /// Current hours for the user to contact the Credit Union
        /// </summary>
        public string CUContactHours { get; set; }
        /// <summary>
        /// Option to use savings for check funds
        /// </summary>
        public bool UseSavingsChecking { get; set; }
        /// <summary>
        /// Option to allow user to request a check to be ready for pickup
        /// </summary>
        public bool AllowCheckPickup { get; set; }
        /// <summary>
        /// Option to allow user to request the Credit Union to set up a check withdrawal at the branch
        /// This is a combination of UseSavingsChecking and AllowCheckPickup
        /// </summary>
        public bool AllowCheckWithdrawal { get; set; }

        /// <summary>
        /// List of Security Questions grouped by First, Second and Third groups
        /// </summary>
        public IList<SecurityQuestion>[] SecurityQuestions { get; set; }

        /// <summary>
        /// Feature for allow the user to locate ATMs.  Option is available if Latitude/Longitude of the ATM is populated.
        /// </summary>
        public bool HasAtmLocator { get; set; }

        /// <summary>
        /// Mobile app settings
        /// </summary>
        public AppSettings MobileAppSettings { get; set; }

        /// <summary>
        /// A collection of helpful links for the CU website
        /// </summary>
        public IEnumerable<HelpfulLink> HelpfulLinks { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public SettingsResponse()
        {
        }

        /// <summary>
        /// Every setting starts at its default until filled, so password lengths read 0 and arrays
        /// are null.
        /// </summary>
        public SettingsResponse(Header header)
            : base(header)
        {
        }
    }
}
