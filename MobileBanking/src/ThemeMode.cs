namespace MobileBanking
{
    /// <summary>
    /// The app's colour theme; the numeric values index App's default resource sets.
    /// </summary>
    public enum ThemeMode
    {
        Light = 0,
        Dark = 1
    }
}
