/*
 * An Image whose measured size is scaled up evenly to fill a finite width constraint, or a finite
 * height constraint if width does not apply. For example, a 100x50 request under a width of 300
 * gives a factor of 3 and a request of 300x150.
 */
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public class StretchImage : Image
    {
        protected override SizeRequest OnMeasure(
            double widthConstraint,
            double heightConstraint)
        {
            var measure = base.OnMeasure(widthConstraint, heightConstraint);

            var scaleFactor = 1.0;

            // Width wins when it is finite, larger than the request and the request is not zero.
            // Height is tried only when width fails. If neither applies, the factor stays 1.
            if (!double.IsInfinity(widthConstraint) &&
                measure.Request.Width < widthConstraint &&
                measure.Request.Width > 0.0)
            {
                scaleFactor = widthConstraint / measure.Request.Width;
            }
            else if (!double.IsInfinity(heightConstraint) &&
                measure.Request.Height < heightConstraint &&
                measure.Request.Height > 0.0)
            {
                scaleFactor = heightConstraint / measure.Request.Height;
            }

            // Both sides use the same factor, so the aspect ratio is kept. The request is never
            // shrunk, because scaling only happens when it is smaller than the constraint.
            measure.Request = new Size(
                measure.Request.Width * scaleFactor,
                measure.Request.Height * scaleFactor);

            return measure;
        }
    }
}
