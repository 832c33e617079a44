/*
 * Three remote deposit methods, with None as the zero default.
 */
namespace HomeBanking.Api.Models.Client.User
{
    public enum RemoteDepositMethod
    {
        None = 0,
        Full = 1,
        Hybrid = 2
    }
}
