/*
 * Builds a XAML Path that holds one open circular arc. The arc starts at the top of the circle and
 * runs clockwise through the given number of degrees.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
namespace Jaltario.Components.Controls
{
    public static class ArcHelper
    {
        private const double RADIANS = Math.PI / 180;
        public static Path GetCircleSegment(Point centerPoint, double radius, double angle)
        {
            var p = new Path();
            var g = new PathGeometry();
            // The arc starts directly above the centre, at 12 o'clock, because screen Y grows
            // downward.
            var s = new Point(centerPoint.X, centerPoint.Y - radius);
            // IsLargeArc picks the longer of the two possible arcs once the sweep passes half a
            // circle; for example, 270 degrees sets it to true and 90 degrees leaves it false.
            var e = new ArcSegment
            {
                IsLargeArc = angle > 180,
                Point = ScaleUnitCirclePoint(centerPoint, angle, radius),
                Size = new Size(radius, radius),
                SweepDirection = SweepDirection.Clockwise
            };
            var pf = new PathFigure { StartPoint = s,IsClosed = false};
            pf.Segments.Add(e);
            g.Figures.Add(pf);
            p.Data = g;
            return p;
        }
        private static Point ScaleUnitCirclePoint(Point origin, double angle, double radius)
        {
            // The angle is measured clockwise from the top: sin gives the X offset and cos is
            // subtracted because Y points down. For example, origin (50,50), radius 10 and angle
            // 90 give (60,50).
            return new Point(
                origin.X + (Math.Sin(RADIANS * angle) * radius),
                origin.Y - (Math.Cos(RADIANS * angle) * radius));
        }
    }
}
