/*
 * Code-behind for a ContentView; the constructor builds its layout from the compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecurityQuestionAnswerView : ContentView
    {
        public SecurityQuestionAnswerView()
        {
            InitializeComponent();
        }
    }
}
