namespace BraroFen.ViewModal
{
    /// <summary>
    /// ContactPicker View Modal
    /// </summary>
    public class ContactPicker : BindableObject
    {
        /// <summary>
        /// ContactInfo - Getter and Setter 
        /// </summary>
		public ContactInfo Contact { get; private set; }

        /// <summary>
        /// ContactPicker Constructor
        /// </summary>
		public ContactPicker()
		{
		}

        /// <summary>
        /// Pick Selected Contact
        /// </summary>
        /// <param name="selectedItem">Selected Item</param>
		internal void PickContact(object selectedItem)
		{
			// A selection that is not a ContactInfo, including null, is ignored, and the previous
			// Contact is kept.
			var item = selectedItem as ContactInfo;
			if (item != null)
			{
				Contact = item;
				OnPropertyChanged(nameof(Contact));
			}
		}

        /// <summary>
        /// Contact Information View Model Class
        /// </summary>
		public class ContactInfo
		{
			public string Id { get; set; }
			public string DisplayName { get; set; }
		}
	}
}
