namespace MobileBanking.Helpers
{
    /// <summary>
    /// Paths of the platform's folders; the platform supplies it through DependencyService.
    /// </summary>
    public interface IFileHelper
    {
        /// <summary>
        /// A path in the app's private data folder, which lasts between runs.
        /// </summary>
        string GetLocalFilePath(string filename);

        /// <summary>
        /// A path in the temporary folder, which the system may clear.
        /// </summary>
        string GetTempFilePath(string filename);
    }
}
