/*
 * Shows a remote deposit history entry with an image grid that expands and collapses. The
 * constructor places the grid's children in a single row on large displays and in a single column
 * otherwise. When IsExpanded becomes true, the change handler waits up to the timeout for images
 * to finish loading. It then measures each child against the per-image width and animates the grid
 * to the tallest or summed height. When IsExpanded becomes false, the grid shrinks to zero height
 * and fades out, and the expand icon rotates back.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MobileBanking.Extensions;
using MobileBanking.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteDepositHistoryItemView : ContentView
    {
        public static BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(RemoteDepositHistoryItemView), false,
                BindingMode.OneWay, propertyChanged: IsExpandedChangedAsync);

        /// <summary>
        /// Milliseconds given to the CancellationTokenSource, so the loading wait gives up after
        /// four seconds and measures whatever has loaded by then.
        /// </summary>
        private const int ImageLoadTimeout = 4000;

        private readonly bool _isHorizontalLayout;

        public RemoteDepositHistoryItemView()
        {
            _isHorizontalLayout = DeviceHelper.IsLargeDisplay;
            InitializeComponent();
            for (var i = 0; i < ImageGrid.Children.Count; i++)
            {
                // A grid starts with one implicit row and column, so a definition is added only
                // for each child after the first.
                if (_isHorizontalLayout && i > 0)
                {
                    ImageGrid.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = GridLength.Star
                    });
                }
                else if (i > 0)
                {
                    ImageGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto
                    });
                }

                Grid.SetColumn(ImageGrid.Children[i], _isHorizontalLayout ? i : 0);
                Grid.SetRow(ImageGrid.Children[i], _isHorizontalLayout ? 0 : i);
            }
        }

        /// <summary>
        /// Each column's share of the width, minus its part of the spacing. For example, width 300,
        /// three children and spacing 6 give 100 - 6 + 2 = 96, and 3 × 96 plus two 6-wide gaps is
        /// 300.
        /// </summary>
        private double MaxImageWidth =>
            _isHorizontalLayout
                ? (ImageGrid.Width / ImageGrid.Children.Count) - ImageGrid.ColumnSpacing +
                  (ImageGrid.ColumnSpacing / ImageGrid.Children.Count)
                : ImageGrid.Width;

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        private async Task<double> GetTotalHeightAsync(CancellationToken cancellationToken)
        {
            // Wait for images to load
            try
            {
                // Polls IsLoading on a background thread until no image is loading or the token is
                // canceled. If the token is already canceled before the task starts, Task.Run
                // throws, and the catch below handles it.
                await Task.Run(() =>
                {
                    bool isLoading;
                    do
                    {
                        isLoading = false;
                        foreach (View view in ImageGrid.Children)
                        {
                            if (view is Image image && image.IsLoading)
                                isLoading = true;
                        }
                    } while (isLoading && !cancellationToken.IsCancellationRequested);
                }, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                // The images did not fully load
            }

            var maxHeight = (double)0;
            var totalHeight = (double)0;
            foreach (View view in ImageGrid.Children)
            {
                // Each child is measured on the main thread with unbounded height, so it reports
                // its full natural height.
                var measuredHeight =
                    (await MainThread.InvokeOnMainThreadAsync(() => view.Measure(MaxImageWidth, double.MaxValue))).Request
                    .Height;
                // A child with no positive height is reset to automatic size and adds nothing.
                // Otherwise its height is pinned and its vertical margins are counted.
                if (measuredHeight <= 0)
                {
                    view.HeightRequest = -1;
                    measuredHeight = 0;
                }
                else
                {
                    view.HeightRequest = measuredHeight;
                    measuredHeight += view.Margin.Top + view.Margin.Bottom;
                }

                totalHeight += measuredHeight;
                if (measuredHeight > maxHeight)
                    maxHeight = measuredHeight;
            }

            // Horizontal uses the tallest child. Vertical sums the children plus the gaps between
            // rows, so heights 100 and 120 with RowSpacing 8 give 228.
            return _isHorizontalLayout
                ? maxHeight
                : totalHeight + (ImageGrid.RowSpacing * (ImageGrid.Children.Count - 1));
        }

        private static async void IsExpandedChangedAsync(BindableObject bindable, object oldValue,
            object newValue)
        {
            var isExpanded = (bool)newValue;
            var view = (RemoteDepositHistoryItemView)bindable;
            var grid = view.ImageGrid;
            var expandIcon = view.ExpandIcon;

            if (isExpanded)
            {
                var totalHeight =
                    await view.GetTotalHeightAsync(new CancellationTokenSource(ImageLoadTimeout).Token);
                // The view may have collapsed during the wait, so the measured height is dropped.
                if (!view.IsExpanded)
                    return;
                // When nothing measured positive, the grid falls back to automatic height without
                // animating.
                if (totalHeight > 0)
                    grid.HeightTo(totalHeight, 250, Easing.SinOut);
                else
                    grid.HeightRequest = -1;

                grid.FadeTo(1, 250, Easing.SinOut);
                expandIcon.RotateTo(180, 250, Easing.SinOut);
            }
            else
            {
                // All three 250 ms animations start together and are not awaited.
                grid.HeightTo(0, 250, Easing.SinOut);
                grid.FadeTo(0, 250, Easing.SinOut);
                expandIcon.RotateTo(0, 250, Easing.SinOut);
            }
        }
    }
}
