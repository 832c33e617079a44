using System;
using BraroFen.DroidNORLERA.Effects;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportEffect(typeof(LongPressedEffect), "LongPressedEffect")]
namespace BraroFen.DroidNORLERA.Effects
{
    /// <summary>Long press on a payee of BillPaymentPage, whose AutomationId holds the payee's index: asks to delete it.</summary>
    public class LongPressedEffect : PlatformEffect
    {
        protected override void OnAttached() => (Control ?? Container).LongClick += OnLongClick;

        protected override void OnDetached() => (Control ?? Container).LongClick -= OnLongClick;

        private void OnLongClick(object sender, EventArgs e) => BillPaymentPage.BillPayeeBtnLongPressed(Element.AutomationId);
    }
}
