using HomeBanking.Api.Models.Client.Security;
using Xamarin.Forms;

namespace MobileBanking.Models
{
    /// <summary>
    /// A single item from the <see cref="SecurityImageCatalog"/>
    /// </summary>
    public class ObservableSecurityImage : SecurityImage
    {
        /// <summary>
        /// Gets the <see cref="ImageSource"/> associated with the <see cref="SecurityImageFullFilename" />
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ImageSource SecurityImageSource => ImageSource.FromResource($"MobileBanking.Resources.Security.{SecurityImageFullFilename}");

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableSecurityImage" /> class
        /// </summary>
        /// <param name="file">The filename of the base file, excluding the extension</param>
        /// <param name="extension">The extension of the file</param>
        /// <param name="description">The description of the image</param>
        public ObservableSecurityImage(string file, string extension, string description)
        {
            // SecurityImageSource depends on these values, so they must match an embedded resource
            // name under MobileBanking.Resources.Security.
            SecurityImageFile = file;
            SecurityImageExtension = extension;
            SecurityImageDescription = description;
        }
    }
}
