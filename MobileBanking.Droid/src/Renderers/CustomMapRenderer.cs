/*
 * Gives branch locations on the map a differently coloured marker. When a CustomMap is attached,
 * its MapPins list is kept. Each marker the base renderer creates is then matched back to a
 * LocationPin by position, and a Branch match gets the default marker with hue 120.
 */
using MobileBanking.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using MobileBanking.Views.Controls;
using System.Collections.Generic;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Maps;
using Android.Content;
using Map = Xamarin.Forms.Maps.Map;
using Org.W3c.Dom;
using Java.Interop;
using HomeBanking.Api.Models.Client;

[assembly: ExportRenderer(typeof(CustomMap), typeof(CustomMapRenderer))]
namespace MobileBanking.Droid.Renderers {
    public class CustomMapRenderer : MapRenderer {
        IList<LocationPin> _locationPins;
        public CustomMapRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e) {

            base.OnElementChanged(e);
            if (e.NewElement != null) {
                var formsMap = (CustomMap)e.NewElement;
                // Must be set before markers are created, because GetLocationPin iterates this
                // list.
                _locationPins = formsMap.MapPins;
            }
        }

        protected override MarkerOptions CreateMarker(Xamarin.Forms.Maps.Pin pin) {
            var marker = base.CreateMarker(pin);

            var clickedLocationPin = GetLocationPin(marker.Position);
            // Markers with no matching pin, or pins of other location types, keep the base
            // renderer's icon.
            if(clickedLocationPin != null && clickedLocationPin.LocationType == LocationType.Branch) {
                marker.SetIcon(BitmapDescriptorFactory.DefaultMarker(120f));
            }

            return marker;
        }

        /// <summary>
        /// Returns the first pin whose Position equals the marker's latitude and longitude, or
        /// null. Coordinates are compared exactly, not within a tolerance.
        /// </summary>
        LocationPin GetLocationPin(LatLng latLng) {
            var position = new Xamarin.Forms.Maps.Position(latLng.Latitude, latLng.Longitude);
            foreach(var pin in _locationPins) {
                if(pin.Position == position) {
                    return pin;
                }
            }
            return null;
        }
    }
}
