namespace HomeBanking.Api.Models.Client.Entity
{
    /// <summary>
    /// Helpful links that navigate to other urls
    /// </summary>
    public class HelpfulLink
    {
        /// <summary>
        /// Name of the link
        /// </summary>
        public string LinkName { get; set; }
        /// <summary>
        /// Link url (Absolute url needed)
        /// </summary>
        public string LinkUrl { get; set; }
        /// <summary>
        /// Unused - determines display best on small devices
        /// </summary>
        public short Priority { get; set; }
        /// <summary>
        /// Sort order
        /// </summary>
        public int Order { get; set; }
    }
}
