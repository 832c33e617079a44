using System.Threading.Tasks;

namespace MobileBanking.Services
{
    /// <summary>
    /// Shows a document file in a viewer of the platform; the platform registers it.
    /// </summary>
    public interface IDocumentViewerService
    {
        Task ShowDocumentFileAsync(string filePath);
    }
}
