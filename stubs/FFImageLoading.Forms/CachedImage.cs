// Stand-in for FFImageLoading.Forms: an Image with transformations applied when the image (re)loads.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    /// <summary>A change made to an image when it loads; the key tells one from another.</summary>
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();

        /// <summary>Loads the image again, so the current transformations take effect.</summary>
        public void ReloadImage() => OnPropertyChanged(nameof(Source));
    }
}
