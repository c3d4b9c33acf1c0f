/*
 * Holds a crop region as four insets, each the fraction of the image's width or height cut away
 * from one edge. Every setter clamps into the range 0 to 0.99: negatives become 0 and values of 1
 * or more become 0.99. A single side therefore never removes the whole image, though two opposite
 * sides together still can.
 */
namespace Jaltario.Components.Controls.Crop
{
    internal struct CropSide
    {
        private double _left;
        private double _right;
        private double _top;
        private double _bottom;

        public double Left
        {
            get { return _left; }
            set
            {
                if (value < 0)
                {
                    _left = 0;
                    return;
                }
                if (value >= 1)
                {
                    _left = 0.99;
                    return;
                }
                _left = value;
            }
        }

        /// <summary>
        /// Top-handle callers (isBot false) always end up setting Left. For a bottom handle with
        /// Bottom at 0, a value at or below the current Left, which would widen or hold the region,
        /// is ignored.
        /// </summary>
        public void TryResizeLeftSize(double value, bool isBot)
        {
            if (!isBot) Left = value;
            if(Bottom == 0 && value <= _left) {return;}
            Left = value;
        }

        public double Right
        {
            get { return _right; }
            set
            {
                if (value < 0)
                {
                    _right = 0;
                    return;
                }
                if (value >= 1)
                {
                    _right = 0.99;
                    return;
                }
                _right = value;
            }
        }

        /// <summary>
        /// Same rule as TryResizeLeftSize for the right edge, with an early return for top-handle
        /// callers.
        /// </summary>
        public void TryResizeRightSize(double value, bool isBot)
        {
            if (!isBot)
            {
                Right = value; 
                return;
            }
            if(Bottom == 0 && value <= _right) {return;}
            Right = value;
        }

        public double Top
        {
            get { return _top; }
            set
            {
                if (value < 0)
                {
                    _top = 0;
                    return;
                }
                if (value >= 1)
                {
                    _top = 0.99;
                    return;
                }
                _top = value;
            }
        }

        public double Bottom
        {
            get { return _bottom; }
            set
            {
                if (value < 0)
                {
                    _bottom = 0;
                    return;
                }
                if (value >= 1)
                {
                    _bottom = 0.99;
                    return;
                }
                _bottom = value;
            }
        }
    }
}
