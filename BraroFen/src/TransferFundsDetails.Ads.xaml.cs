/*
 * Builds the data template for ad items: each item becomes an image filled from the item's Image,
 * carrying the item's Url in ClassId, with taps routed to OnTapGestureRecognizerTapped.
 */
using BraroFen.Services;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    public partial class TransferFundsDetails : ContentPage
    {
        DataTemplate CreateAdItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var adImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 1000,
                    WidthRequest = 185,
                    Aspect = Aspect.AspectFill
                };
                adImage.SetBinding(Image.SourceProperty, "Image");
                // The row span applies only when the image is placed inside a Grid.
                Grid.SetRowSpan(adImage, 2);
                adImage.SetBinding(Element.ClassIdProperty, "Url");

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += OnTapGestureRecognizerTapped;
                adImage.GestureRecognizers.Add(tapGestureRecognizer);

                return adImage;
            });
        }
    }
}
