/*
 * Plain settable flags and a login image date, with no behavior of their own.
 */
using System;

namespace MobileBanking.Models
{
    public class UpdateSettingsResult
    {
        public bool IsSuccessful { get; set; }

        public bool NeedsUpdate { get; set; }

        public bool NeedsLoginImage { get; set; }

        public DateTime LoginImageDate { get; set; }


    }
}
