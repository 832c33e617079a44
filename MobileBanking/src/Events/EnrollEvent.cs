using MobileBanking.Services;
using HomeBanking.Api.Models;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Security;
using Prism.Events;

namespace MobileBanking.Events
{
    /// <summary>
    /// Represents the Pub Sub event that is triggered whenever an enrollment request has come back and the response must travel to
    /// <see cref="IEnrollmentService" />
    /// </summary>
    public class EnrollEvent : PubSubEvent<EnrollEventPayload> { }

    /// <summary>
    /// Carries the enrollment response along with the password so that the service can continue
    /// without asking again.
    /// </summary>
    public class EnrollEventPayload
    {
        public HomeBanking.Api.Models.Client.Enroll.EnrollResponse EnrollResponse { get; }

        public string Password { get; }

        public EnrollEventPayload(HomeBanking.Api.Models.Client.Enroll.EnrollResponse response, string password)
        {
            EnrollResponse = response;
            Password = password;
        }
    }
}
