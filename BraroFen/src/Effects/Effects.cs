using Xamarin.Forms;

namespace BraroFen.Effects
{
    /// <summary>Shows an eye icon that masks and unmasks a password entry (the head's "Effect_GAMAO.ShowHidePassEffect").</summary>
    public class ShowHidePassEffect : RoutingEffect
    {
        public ShowHidePassEffect() : base("Effect_GAMAO.ShowHidePassEffect") { }
    }

    /// <summary>Long press on a view (the head's "Effect_GAMAO.LongPressedEffect").</summary>
    public class LongPressedEffect : RoutingEffect
    {
        public LongPressedEffect() : base("Effect_GAMAO.LongPressedEffect") { }
    }
}
