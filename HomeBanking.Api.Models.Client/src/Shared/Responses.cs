using System.Collections.Generic;
using System.IO;

namespace HomeBanking.Api.Models.Shared
{
    /// <summary>
    /// Marks a body the gateway client can read.
    /// </summary>
    public interface IResponse
    {
    }

    public interface IFilesResponse : IResponse
    {
        FileDictionary Files { get; }
    }

    public class Response : IResponse
    {
        public Response()
        {
        }

        public Response(Header header) : this(header, null)
        {
        }

        public Response(Header header, string responseMessage) : this(header, responseMessage, new List<Error>())
        {
        }

        public Response(Header header, string responseMessage, IList<Error> errors)
        {
            Header = header;
            ResponseMessage = responseMessage;
            Errors = errors;
        }

        public Header Header { get; set; }

        public string ResponseMessage { get; set; }

        public IList<Error> Errors { get; set; }
    }

    public class Error
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Files by name; reading a new name adds an empty stream to write into.
    /// </summary>
    public class FileDictionary : Dictionary<string, MemoryStream>
    {
        public new MemoryStream this[string name]
        {
            get
            {
                if (!TryGetValue(name, out var stream))
                {
                    Add(name, stream = new MemoryStream());
                }

                return stream;
            }
            set => base[name] = value;
        }
    }

    public class FilesResponse : Response, IFilesResponse
    {
        public FilesResponse()
        {
        }

        public FilesResponse(Header header) : base(header)
        {
        }

        public FilesResponse(Header header, string responseMessage) : base(header, responseMessage)
        {
        }

        public FileDictionary Files { get; } = new FileDictionary();

        public bool HasFiles => Files.Count > 0;
    }

    public static class ReasonPhrases
    {
        public const string NoFilesInZip = "NoFilesInZip";
        public const string ZipEntryNameUnexpected = "ZipEntryNameUnexpected";
        public const string ZipEntryContentUnexpected = "ZipEntryContentUnexpected";
    }
}
