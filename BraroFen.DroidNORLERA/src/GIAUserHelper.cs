/*
 * Pushes the GIAUserPopUpScreen popup when the local database count is zero. The count is read by
 * blocking on .Result, and because the method is async void, callers cannot await the popup.
 */
using System;

namespace BraroFen.DroidNORLERA
{
    public class GIAUserHelper : IGIAUserHelper
    {
        public async void GIAUserPrompt()
        {
            int rowCount = App.Database.CheckIfRecsExist().Result;
            if (rowCount == 0)
            {
                //display to the user's prompt                    
                GIAUserPopUpScreen giauscreen = new GIAUserPopUpScreen();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(giauscreen, true);
            }
        }
    }
}
