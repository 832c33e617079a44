/*
 * Base class for view models: subclasses call OnPropertyChanged with a property name to notify any
 * subscribed handlers.
 */
using System.ComponentModel;

namespace BraroFen.ViewModal
{
	public class BindableObject : INotifyPropertyChanged
    {
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
