using System;

namespace MobileBanking.Effects
{
    /// <summary>
    /// The edges of an element, combinable as a bit mask.
    /// </summary>
    [Flags]
    public enum Edges
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        All = Left | Top | Right | Bottom
    }
}
