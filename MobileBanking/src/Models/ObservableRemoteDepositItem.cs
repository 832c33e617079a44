using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using HomeBanking.Api.Models.Client.RemoteDeposit;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileBanking.Models
{
    /// <summary>
    /// A deposit item that adds bindable UI state: the check images and whether the row is
    /// expanded.
    /// </summary>
    public class ObservableRemoteDepositItem : RemoteDepositItem, INotifyPropertyChanged
    {
        private ImageSource _frontImageSource;
        private ImageSource _backImageSource;
        private bool _isExpanded;

        /// <summary>
        /// Copies every base field through the base constructor. Base values are fixed here, and
        /// only the added properties raise change notifications.
        /// </summary>
        public ObservableRemoteDepositItem(RemoteDepositItem item)
        : base(item.ItemId, item.Created, item.Amount, item.AccountType, item.Status, item.ReviewComments, item.Account)
        {
        }

        /// <summary>
        /// Stays null until assigned, so bindings must handle a missing image.
        /// </summary>
        public ImageSource FrontImageSource
        {
            get => _frontImageSource;
            set => SetProperty(ref _frontImageSource, value);
        }

        public ImageSource BackImageSource
        {
            get => _backImageSource;
            set => SetProperty(ref _backImageSource, value);
        }

        /// <summary>
        /// Toggled by the UI. Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the property and issues notifications to the <see cref="PropertyChanged"/> event handler
        /// </summary>
        /// <typeparam name="T">The data type of the backing field</typeparam>
        /// <param name="storage">A reference to the backing field of the property</param>
        /// <param name="value">The value to set to the backing field</param>
        /// <param name="propertyName">The name of the property. If left empty, will be filled in by the compiler</param>
        /// <returns>true if the value was different and notifications were sent; otherwise, false</returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values return early, so setting the same value twice raises no event.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            // The field is stored before the event is raised, so handlers read the new value.
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises notifications of property change to the <see cref="PropertyChanged"/> event handler
        /// </summary>
        /// <param name="propertyName">The name of the property. If left empty, will be filled in by the compiler</param>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises notifications of property change to the <see cref="PropertyChanged"/> event handler
        /// </summary>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> containing the event data</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The null-conditional call avoids an exception when nothing is subscribed.
            PropertyChanged?.Invoke(this, args);
        }
    }
}
