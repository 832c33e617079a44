/*
 * Map that mirrors a bindable pin collection onto its Pins and keeps a bindable MapArea in step
 * with the visible region. Pan and zoom flow out through VisibleRegion into MapArea; an outside
 * MapArea value moves the map and raises MapAreaChanged. Edits to the pin collection are replayed
 * on the main thread and announced through MapPinsChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Map = Xamarin.Forms.Maps.Map;

namespace MobileBanking.Views.Controls
{
	public class CustomMap : Map
	{
		public event EventHandler<MapPinsChangedEventArgs> MapPinsChanged;
		public event EventHandler<MapAreaChangedEventArgs> MapAreaChanged;

		public static readonly BindableProperty MapPinsProperty = BindableProperty.Create("MapPins", typeof(ObservableCollection<LocationPin>), typeof(CustomMap)
			, new ObservableCollection<LocationPin>(), BindingMode.OneWay, propertyChanged: OnMapPinsChanged);

		public static readonly BindableProperty MapAreaProperty = BindableProperty.Create(nameof(MapArea), typeof(MapSpan), typeof(CustomMap), WellKnownData.DefaultValues.SearchArea, BindingMode.TwoWay,
			 propertyChanged: OnMapAreaChanged);

		public CustomMap() : base(WellKnownData.DefaultValues.SearchArea)
		{
				this.PropertyChanged += CustomMap_PropertyChanged;
		}

		/// <summary>
		/// Copies each new VisibleRegion into MapArea so a TwoWay binding sees where the user has
		/// moved.
		/// </summary>
		private void CustomMap_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "VisibleRegion")
			{
				MapArea = VisibleRegion;
			}
		}

		public ObservableCollection<LocationPin> MapPins
		{
			get => (ObservableCollection<LocationPin>)GetValue(MapPinsProperty);
			set => SetValue(MapPinsProperty, value);
		}

		public MapSpan MapArea
		{
			get => (MapSpan)GetValue(MapAreaProperty);
			set => SetValue(MapAreaProperty, value);
		}

		private static void OnMapAreaChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var map = (CustomMap)bindable;
			var newRegion = (MapSpan)newValue;
			// When MapArea came from VisibleRegion this comparison is false, so the map is not
			// moved again and no MapAreaChanged is raised; only regions set from outside move the
			// map.
			if (map.VisibleRegion != newRegion)
			{
				map.MoveToRegion(newRegion);
				map.MapAreaChanged?.Invoke(map, new MapAreaChangedEventArgs((MapSpan)oldValue, newRegion));
			}
		}

		/// <summary>
		/// Replaces the map's pins with the new collection's contents and subscribes to its later
		/// changes.
		/// </summary>
		private static void OnMapPinsChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var map = (CustomMap)bindable;
			map.Pins.Clear();

			var newPins = (ObservableCollection<LocationPin>)newValue;

			foreach (var pin in newPins)
			{
				map.Pins.Add(pin);
			}

			newPins.CollectionChanged += (sender, e) =>
			{
				// Edits are applied on the main thread; MapPinsChanged below is raised right after
				// queuing, so its handlers may run before the pins are updated.
				Device.BeginInvokeOnMainThread(() =>
				{
					switch (e.Action)
					{
						case NotifyCollectionChangedAction.Add:
							foreach (LocationPin pin in e.NewItems)
								map.Pins.Add(pin);
							break;

						case NotifyCollectionChangedAction.Replace:
							foreach (LocationPin pin in e.OldItems)
								map.Pins.Remove(pin);
							foreach (LocationPin pin in e.NewItems)
								map.Pins.Add(pin);
							break;

						case NotifyCollectionChangedAction.Remove:
							foreach (LocationPin pin in e.OldItems)
								map.Pins.Remove(pin);
							break;

						case NotifyCollectionChangedAction.Reset:
							map.Pins.Clear();
							break;
					}
				});

				map.MapPinsChanged?.Invoke(map, new MapPinsChangedEventArgs((ObservableCollection<LocationPin>)newValue, (ObservableCollection<LocationPin>)newValue));
			};

			map.MapPinsChanged?.Invoke(map, new MapPinsChangedEventArgs((ObservableCollection<LocationPin>)newValue, (ObservableCollection<LocationPin>)newValue));
		}
	}
}
