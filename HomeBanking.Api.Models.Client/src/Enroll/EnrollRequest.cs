/*
 * Carries what a new user submits to enroll: identity checks (account number, last name, last four
 * SSN digits), a contact email, the proposed username and the device being enrolled from.
 * Password, security questions and security image are handed up to ProfileRequest, while the
 * device fields fill IDeviceRequest. The shorter constructor forwards to the full one with no
 * security questions.
 */
using System;
using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Profile;
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Enroll
{
    /// <summary>
    /// Request to enroll username
    /// </summary>
    public class EnrollRequest : ProfileRequest, IDeviceRequest
    {
        /// <summary>
        /// User's email address
        /// </summary>
        public string EmailAddress { get; set; }
        /// <summary>
        /// User's primary account number
        /// </summary>
        public string AccountNumber { get; set; }
        /// <summary>
        /// User's last name
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// User's last 4 of SSN
        /// </summary>
        public int Last4Ssn { get; set; }
        /// <summary>
        /// User's proposed username
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// DeviceName is not part of IDeviceRequest; only the next three properties are.
        /// </summary>
        public string DeviceName { get; set; }
        public DeviceType DeviceType { get; set; }
        public Version AssemblyVersion { get; set; }
        public string DeviceVersion { get; set; }

        public EnrollRequest()
        {
        }

        /// <summary>
        /// Security question ids and answers go straight to ProfileRequest; this class keeps no
        /// copy of them.
        /// </summary>
        public EnrollRequest(ClientHeader header, string accountNumber, string lastName, int last4Ssn, string emailAddress, string username, string password,
                             int securityQuestion1, string securityAnswer1, 
                             int securityQuestion2, string securityAnswer2, 
                             int securityQuestion3, string securityAnswer3, 
                             SecurityImage securityImage, string deviceName, DeviceType deviceType, Version assemblyVersion, string deviceVersion)
            : base(header, password, securityQuestion1, securityAnswer1, securityQuestion2, securityAnswer2, securityQuestion3, securityAnswer3, securityImage)
        {
            EmailAddress = emailAddress;
            AccountNumber = accountNumber;
            LastName = lastName;
            // Last4Ssn is an int, so leading zeros are lost: digits 0123 are stored as 123.
            Last4Ssn = last4Ssn;
            Username = username;
            DeviceName = deviceName;
            DeviceType = deviceType;
            AssemblyVersion = assemblyVersion;
            DeviceVersion = deviceVersion;
        }
        
        /// <summary>
        /// Passes 0 for each question id and null for each answer across all three pairs, keeping
        /// every other argument as given.
        /// </summary>
        public EnrollRequest(ClientHeader header, string accountNumber, string lastName, int last4Ssn, string emailAddress, string username, string password,
                             SecurityImage securityImage, string deviceName, DeviceType deviceType, Version assemblyVersion, string deviceVersion)
            : this(header, accountNumber, lastName, last4Ssn, emailAddress, username, password, 0, null, 0, null, 0, null, securityImage, deviceName, deviceType, assemblyVersion, deviceVersion)
        {
        }
    }
}
