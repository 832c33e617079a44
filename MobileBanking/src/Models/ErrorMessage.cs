/*
 * Holds an error text and an optional title; HasTitle is false when the title is null or empty, as
 * after the one-argument constructor.
 */
namespace MobileBanking.Models
{
    public class ErrorMessage
    {
        public string Message { get; }

        public string Title { get; }

        public bool HasTitle => !string.IsNullOrEmpty(Title);

        public ErrorMessage(string message)
        {
            Message = message;
        }

        public ErrorMessage(string message, string title)
            : this(message)
        {
            Title = title;
        }
    }
}
