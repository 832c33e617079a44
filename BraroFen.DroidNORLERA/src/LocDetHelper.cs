/*
 * Keeps three static flags (location-details page shown, logged in, and app-express mode) behind
 * ILocDetHelper's instance methods. Because the properties are static, every instance, including
 * each one DependencyService hands out, shares the same values for the life of the process. The
 * Set and Unset methods write true or false, and each Check method returns the current flag, which
 * starts as false.
 */
using Xamarin.Forms;

namespace BraroFen.DroidNORLERA
{
    public class LocDetHelper : ILocDetHelper
    {
        /// <summary>
        /// MainActivity.OnBackPressed reads this flag and isLoggedIn to decide what the back button
        /// does.
        /// </summary>
        public static bool isLocDetPg { get; set; }
        public static bool isLoggedIn { get; set; }

        //check if IXMETOR App or IXMETOR Express
        public static bool isIXMETORAppExpress { get; set; }

        public bool CheckIfLocDet()
        {
            if (isLocDetPg)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SetLocDetFlag()
        {
            isLocDetPg = true;
        }

        public void UnsetLocDetFlag()
        {
            isLocDetPg = false;
        }

        public void SetLoggedIn()
        {
            isLoggedIn = true;
        }

        public void UnsetLoggedIn()
        {
            isLoggedIn = false;
        }

        public bool CheckLoggedInStatus()
        {
            if (isLoggedIn)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public void SetIXMETORAppExpress()
        {
            isIXMETORAppExpress = true;
        }

        public void UnsetIXMETORAppExpress()
        {
            isIXMETORAppExpress = false;
        }

        public bool CheckIfIXMETORAppExpress()
        {
            if (isIXMETORAppExpress)
            {
                return true;
            }
            else {
                return false;
            }
        }

    }
}
