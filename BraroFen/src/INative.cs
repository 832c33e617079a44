using System.Threading.Tasks;
using Android.Content;

namespace BraroFen
{
    /// <summary>What the platform head provides to the shared code.</summary>
    public interface INative
    {
        Project GetProject();
        /// <summary>The connector the MConnect header names for the institution.</summary>
        string GetAuthorConn();
        /// <summary>The address the registration relay forwards to.</summary>
        string get_google_url();
        string GetIMEI();
        DisplayDetails GetMetrics();
        string GetManufacturer();
        string GetModel();
        string GetPhoneId();
        string GetRelease();
        void PressBackBtn();
        void StartActivity(Intent intent);
        void StartActivityForResult(Intent intent, int flags);
        /// <summary>Starts the contact picker; completes with the picked contact's URI, or null.</summary>
        Task<string> GetContact(Intent intent, int flags);
        Contact UritoContact(string uri);
        byte[] getBytesFromUri(Android.Net.Uri uri);
    }

    /// <summary>Screen size in density-independent units, and the density.</summary>
    public class DisplayDetails
    {
        public float Density { get; set; }
        public long HeightPixels { get; set; }
        public long WidthPixels { get; set; }
    }

    /// <summary>A phone contact picked from the address book.</summary>
    public class Contact
    {
        public Contact(string uri, string displayName, string photoUri, string number, long id)
        {
            PhotoUri = photoUri;
            FormattedPhoneNumber = HelperClasses.FormatPhoneNumber(number);
        }

        public string PhotoUri { get; }
        public string FormattedPhoneNumber { get; }
    }

    /// <summary>The result of the contact picker: the picked contact's URI, unset when none was picked.</summary>
    public class ContactInfo
    {
        public string Uri { get; set; }
    }
}
