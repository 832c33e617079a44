namespace BraroFen
{
    /// <summary>A tutorial slide: its name and image.</summary>
    public class CarouselData
    {
        public string Name { get; set; }
        public string imgName { get; set; }
    }
}
