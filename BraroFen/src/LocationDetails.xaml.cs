/*
 * Shows one branch location on a map, which it centers on the location's coordinates with a
 * 100-mile radius and places inside MyMap. The location is read once, in the constructor, from the
 * shared HelperClasses.locationItem, so that must be set before the page is created.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationDetails : ContentPage
    {
        HelperClasses.BranchLocation location = null;

        public LocationDetails()
        {
            InitializeComponent();

            Title = "Location Details";

            location = HelperClasses.locationItem;

            CreateMap();
        }


        void CreateMap()
        {
            var map = new Map(MapSpan.FromCenterAndRadius(new Position(location.GPSCoordinates.Latitude, location.GPSCoordinates.Longitude), Distance.FromMiles(100)))
            {
                IsShowingUser = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // A latitude of zero is treated as having no coordinates, so no pin is added, though
            // the map is still centered there.
            if (location.GPSCoordinates.Latitude != 0)
            {
                // Removes newlines so the pin shows the address on one line.
                string newStr = Regex.Replace(location.Address, @"\n", "");
                Pin pin = new Pin
                {
                    Type = PinType.Place,
                    Position = new Position(location.GPSCoordinates.Latitude, location.GPSCoordinates.Longitude),
                    Label = location.Type,
                    Address = newStr
                };
                map.Pins.Add(pin);
            }

            MyMap.Children.Add(map);
        }
    }
}
