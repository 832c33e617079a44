/*
 * Forwards remote check-deposit operations to the gateway remote deposit service. It covers user
 * verification and enrolment, deposit submission, history and item images. Each method builds its
 * request object with WellKnownData.Header and returns the gateway's ApiResponse unchanged,
 * without checking status or mapping results.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.RemoteDeposit;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileBanking.Extensions;
using MobileBanking.Models;
using MobileBanking.Models.Entity;
using AccountType = HomeBanking.Api.Models.Shared.AccountType;
using HomeBanking.Api.Models.Shared;

namespace MobileBanking.Services
{
    public class RemoteDepositService : IRemoteDepositService
    {
        private HomeBanking.Api.Gateway.Client.Services.IRemoteDepositService _remoteDepositService;

        public RemoteDepositService(HomeBanking.Api.Gateway.Client.Services.IRemoteDepositService remoteDepositService)
        {
            _remoteDepositService = remoteDepositService;
        }

        public Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync()
        {
            return _remoteDepositService.VerifyUserAsync(new ClientRequest(WellKnownData.Header));
        }

        /// <summary>
        /// When no phone number is given, null is passed into AddUserRequest as is.
        /// </summary>
        public Task<ApiResponse<AddUserResponse>> AddUserAsync(string phoneNumber = null)
        {
            return _remoteDepositService.AddUserAsync(new AddUserRequest(WellKnownData.Header, phoneNumber));
        }

        /// <summary>
        /// The amount and target account go into the request object, while the front and back check
        /// images are passed to the gateway as separate arguments.
        /// </summary>
        public Task<ApiResponse<SubmitDepositResponse>> SubmitDepositAsync(decimal amount, Account account, byte[] frontImage, byte[] backImage)
        {
            SubmitDepositRequest request = new SubmitDepositRequest(WellKnownData.Header, amount, account);

            return _remoteDepositService.SubmitDepositAsync(request, frontImage, backImage);
        }

        public Task<ApiResponse<HistoryResponse>> GetHistoryAsync(IList<Member> members)
        {
            // A fixed value of 60 is passed to HistoryRequest together with the caller's member
            // list.
            HistoryRequest request = new HistoryRequest(WellKnownData.Header, 60, members);

            return _remoteDepositService.GetHistoryAsync(request);
        }

        public Task<ApiResponse<ImagesResponse>> GetImagesAsync(string itemId)
        {
            // itemId identifies the deposit item whose images are requested, presumably taken from
            // a history entry.
            ImagesRequest request = new ImagesRequest(WellKnownData.Header, itemId);

            return _remoteDepositService.GetImagesAsync(request);
        }
    }
}
