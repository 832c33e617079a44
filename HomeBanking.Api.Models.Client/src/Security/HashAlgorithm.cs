/*
 * Names three SHA hash variants, numbered 0, 1 and 2 by declaration order.
 */
namespace HomeBanking.Api.Models.Client.Security
{
    public enum HashAlgorithm
    {
        SHA1,
        SHA256,
        SHA512
    }
}
