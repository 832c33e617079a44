// Stand-in for Xamarin.Forms.Maps.Android: the map renderer keeps one marker per pin of its map.
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>
    {
        readonly Context _context;
        readonly List<MarkerOptions> _markers = new List<MarkerOptions>();

        public MapRenderer(Context context) : base(context) { _context = context; }

        protected override MapView CreateNativeControl() => new MapView(_context);

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null) e.OldElement.Pins.CollectionChanged -= OnPinsChanged;
            if (e.NewElement != null) e.NewElement.Pins.CollectionChanged += OnPinsChanged;
            AddMarkers();
        }

        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e) => AddMarkers();

        /// <summary>Replaces the markers with one for each pin.</summary>
        void AddMarkers()
        {
            _markers.Clear();
            if (Element != null)
                foreach (var pin in Element.Pins) _markers.Add(CreateMarker(pin));
        }

        protected virtual MarkerOptions CreateMarker(Pin pin) =>
            new MarkerOptions().SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude)).SetTitle(pin.Label).SetSnippet(pin.Address);
    }
}
