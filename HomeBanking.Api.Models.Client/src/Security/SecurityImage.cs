/*
 * Names a security image by file name and extension, with an optional description.
 */
using Newtonsoft.Json;

namespace HomeBanking.Api.Models.Client.Security
{
    public class SecurityImage
    {
        public string SecurityImageFile { get; set; }

        public string SecurityImageExtension { get; set; }

        /// <summary>
        /// Not serialized. Joins file and extension with a dot, so "lake" and "png" give
        /// "lake.png". A null part becomes empty, so both null give ".".
        /// </summary>
        [JsonIgnore]
        public string SecurityImageFullFilename => SecurityImageFile + "." + SecurityImageExtension;

        /// <summary>
        /// Omitted from JSON when null, so an image built with the two-argument constructor writes
        /// no description key.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SecurityImageDescription { get; set; }

        public SecurityImage()
        {
        }

        public SecurityImage(string securityImageFile, string securityImageExtension)
        {
            SecurityImageFile = securityImageFile;
            SecurityImageExtension = securityImageExtension;
        }

        public SecurityImage(string securityImageFile, string securityImageExtension, string securityImageDescription) : this(securityImageFile, securityImageExtension)
        {
            SecurityImageDescription = securityImageDescription;
        }
    }
}
