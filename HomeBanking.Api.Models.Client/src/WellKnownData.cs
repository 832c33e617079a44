/*
 * Shared constants: a document type code for statements, enrollment password rules, and remote
 * deposit image names.
 */
namespace HomeBanking.Api.Models.Client
{
    /// <summary>
    /// The WAP well known data.
    /// </summary>
    public class WellKnownData
    {
        public static class Documents
        {
            public const string Statement = "ES";
        }

        public static class Enroll
        {
            /// <summary>
            /// Length bounds and regex patterns for enrollment passwords. Each pattern matches a
            /// single character of its class: an uppercase letter, a digit, or a listed punctuation
            /// mark.
            /// </summary>
            public const int PasswordLengthMin = 4;

            public const int PasswordLengthMax = 32;

            public const string MatchCapitalLetter = @"[A-Z]";

            public const string MatchNumber = @"\d";

            public const string MatchSpecialCharacter = @"[!\?@#\$%\^&\*\(\)\-_=\+\.,;:'""\/\\`~<>\[\]{}\|]";
        }

        public static class RemoteDeposit
        {
            /// <summary>
            /// ImagesResponse appends .pdf to these names to look up the front and back files.
            /// </summary>
            public const string Front = "Front";

            public const string Back = "Back";
        }
    }
}
