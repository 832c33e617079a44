/*
 * Label subclass with no added members or behaviour of its own.
 */
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
	public class AutoSizeLabel : Label
	{
		public AutoSizeLabel()
		{
		}
	}
}
