using Xamarin.Forms;

namespace MobileBanking.Effects
{
    /// <summary>
    /// Allows for configuration of the Soft/keyboard "Return" key on an editor and entry
    /// </summary>
    public class ReturnKeyEffect : RoutingEffect
    {
        // iOS Return key values: https://developer.apple.com/documentation/objectivec/uireturnkeytype?language=objc
        // 0: UIReturnKeyDefault - Label: Default
        // 1: UIReturnKeyGo - Label: Go
        // 2: UIReturnKeyGoogle - Label: Google
        // 3: UIReturnKeyJoin - Label: Join
        // 4: UIReturnKeyNext - Label: Next
        // 5: UIReturnKeyRoute - Label: Route
        // 6: UIReturnKeySearch - Label: Search
        // 7: UIReturnKeySend - Label: Send
        // 8: UIReturnKeyYahoo - Label: Yahoo
        // 9: UIReturnKeyDone - Label: Done
        // 10: UIReturnKeyEmergencyCall - Label: Emergency Call
        // 11+ Not defined
        public string ReturnText { get; set; }

        /// <summary>
        /// The id must match the platform effect registration name, or the effect has no effect.
        /// ReturnText is read by that platform code.
        /// </summary>
        public ReturnKeyEffect() : base("MobileBanking.ReturnKeyEffect") { }
    }
}
