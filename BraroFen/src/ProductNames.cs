namespace BraroFen
{
    public class ProductNames
    {
        public ProductNames()
        {
        }
        /// <summary>
        /// Backing field for productID; it stays null until set, because the constructor assigns
        /// nothing.
        /// </summary>
        private string productid;
        private string productfullname;
        public string productID {
            get { return productid; }
            set { productid = value; }
        }
        /// <summary>
        /// Like productID, it stores any value unchecked, including null or empty.
        /// </summary>
        public string ProductFullName {
            get { return productfullname; }
            set { productfullname = value; }
        }
    }
}
