// Stand-in for ZXing.Net.Mobile.Forms: an Image that shows its value encoded as a barcode (a PBM picture made with ZXing.Net).
using System.IO;
using System.Text;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Redraw);
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), propertyChanged: Redraw);
        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), propertyChanged: Redraw);

        public BarcodeFormat BarcodeFormat { get => (BarcodeFormat)GetValue(BarcodeFormatProperty); set => SetValue(BarcodeFormatProperty, value); }
        public string BarcodeValue { get => (string)GetValue(BarcodeValueProperty); set => SetValue(BarcodeValueProperty, value); }
        public EncodingOptions BarcodeOptions { get => (EncodingOptions)GetValue(BarcodeOptionsProperty); set => SetValue(BarcodeOptionsProperty, value); }

        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            AutomationProperties.SetName(view, view.BarcodeValue);
            if (string.IsNullOrEmpty(view.BarcodeValue)) { view.Source = null; return; }
            var matrix = new BarcodeWriterGeneric { Format = view.BarcodeFormat, Options = view.BarcodeOptions ?? new EncodingOptions() }.Encode(view.BarcodeValue);
            var pbm = new StringBuilder($"P1\n{matrix.Width} {matrix.Height}\n");
            for (var y = 0; y < matrix.Height; y++)
            {
                for (var x = 0; x < matrix.Width; x++) pbm.Append(matrix[x, y] ? '1' : '0');
                pbm.Append('\n');
            }
            var bytes = Encoding.ASCII.GetBytes(pbm.ToString());
            view.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        /// <summary>Readies the barcode view; on the stand-in host it needs no native renderer.</summary>
        public static void Init() { }
    }
}
