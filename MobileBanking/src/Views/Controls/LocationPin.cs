/*
 * A map pin with one extra bindable property, LocationType, so pins can be told apart by their
 * kind of location.
 */
using HomeBanking.Api.Models.Client;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MobileBanking.Views.Controls
{
    public class LocationPin : Pin
    {
        /// <summary>
        /// Unset pins report LocationType.Branch as their default.
        /// </summary>
        public static readonly BindableProperty LocationTypeProperty = BindableProperty.Create(nameof(LocationType), typeof(LocationType), typeof(LocationPin), LocationType.Branch);

        public LocationType LocationType
        {
            get
            {
                return (LocationType)GetValue(LocationTypeProperty); ;
            }

            set
            {
                SetValue(LocationTypeProperty, value);
            }
        }
    }
}
