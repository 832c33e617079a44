namespace BraroFen
{
    /// <summary>The institution this build serves and its branding colours (hex strings).</summary>
    public class Project
    {
        public Project(string subpath, string serial, string version, string barBackgroundColor, string barBackgroundTxtColor,
            string boxBackgroundColor, string boxBorderColor, string boxTextColor, string buttonBackgroundColor, string buttonTextColor,
            string buttonTextColor2, string findUsTextColor, string homePageButtonDisabledTextColor, string homePageButtonTextColor,
            string lvHighlightColor, string mainPgFooterTxtColor, string navPageMasterGridBackgroundColor, string creditUnionCompanyLogo)
        {
            this.subpath = subpath;
            this.serial = serial;
            BarBackgroundColor = barBackgroundColor;
            BarBackgroundTxtColor = barBackgroundTxtColor;
            BoxBackgroundColor = boxBackgroundColor;
            BoxBorderColor = boxBorderColor;
            BoxTextColor = boxTextColor;
            ButtonBackgroundColor = buttonBackgroundColor;
            ButtonTextColor2 = buttonTextColor2;
            HomePageButtonDisabledTextColor = homePageButtonDisabledTextColor;
            HomePageButtonTextColor = homePageButtonTextColor;
            CreditUnionCompanyLogo = creditUnionCompanyLogo;
        }

        public string subpath { get; set; }
        public string serial { get; set; }
        public string CreditUnionCompanyLogo { get; set; }
        public string BarBackgroundColor { get; }
        public string BarBackgroundTxtColor { get; }
        public string BoxBackgroundColor { get; }
        public string BoxBorderColor { get; }
        public string BoxTextColor { get; }
        public string ButtonBackgroundColor { get; }
        public string ButtonTextColor2 { get; }
        public string HomePageButtonDisabledTextColor { get; }
        public string HomePageButtonTextColor { get; }
    }
}
