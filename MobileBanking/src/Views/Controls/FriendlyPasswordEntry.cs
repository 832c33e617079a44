/*
 * Entry variant that masks its input as a password.
 */
namespace MobileBanking.Views.Controls
{
	public class FriendlyPasswordEntry : CustomEntry
	{
		public FriendlyPasswordEntry()
		{
			IsPassword = true;
		}
	}
}
