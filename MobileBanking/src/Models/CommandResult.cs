namespace MobileBanking.Models
{
    /// <summary>
    /// The outcome of a command, shown by the control that ran it.
    /// </summary>
    public enum CommandResult
    {
        None,
        Success,
        Fail
    }
}
