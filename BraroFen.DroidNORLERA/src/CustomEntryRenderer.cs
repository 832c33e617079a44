/*
 * Styles Android entries so the text-selection menu cannot open and the background is tinted
 * white. CustomEntryRenderer applies this once both the native control and the new element exist,
 * and Callback supplies the selection action mode that refuses to start.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using BraroFen.DroidNORLERA;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BraroFen.DroidNORLERA
{
    public class CustomEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // This runs on every element change, including removal; a null new element means there
            // is nothing to style.
            if (Control == null || e.NewElement == null)
            {
                return;
            }

            //Disable just for long click
            Control.CustomSelectionActionModeCallback = new Callback();
            Control.LongClickable = false;

            //Reset the colors for the control
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                // BackgroundTintList exists from API 21 on. Older versions instead get a SrcAtop
                // colour filter on the background drawable, which paints white over its visible
                // pixels.
                Control.BackgroundTintList = ColorStateList.ValueOf(Android.Graphics.Color.White);
            }
            else {
                Control.Background.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
            }
        }
    }
    public class Callback : Java.Lang.Object, ActionMode.ICallback
    {
        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            return false;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            // Returning false from OnCreateActionMode stops the action mode from starting, so no
            // copy or paste menu appears.
            return false;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            return false;
        }
    }
}
