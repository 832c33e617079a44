/*
 * Plain data for a navigation menu entry: an id, a title, an icon string and a target page type
 * that defaults to MainNavPageDetail.
 */
using System;

namespace BraroFen
{
    public class MainNavPageMenuItem
    {
        public MainNavPageMenuItem()
        {
            TargetType = typeof(MainNavPageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }

        public string Icon { get; set; }

        public Type TargetType { get; set; }
    }
}
