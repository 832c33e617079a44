/*
 * Carries image bytes together with a flag named ResetOnNull.
 */
namespace MobileBanking.Models
{
    public class GetImageResult
    {
        public byte[] Image { get; set; }
        public bool ResetOnNull { get; set; }
    }
}
