namespace MobileBanking.Models
{
    /// <summary>
    /// Which cheque photos the remote deposit transition page asks for next; None means capture is
    /// finished.
    /// </summary>
    public enum RemoteDepositTransition
    {
        None,
        TakeFrontAndBack,
        TakeFront,
        TakeBack,
        TakeBackFromFront,
        TakeFrontReplaceBack
    }
}
