/*
 * Lets the user pick a crop region over an image, with its aspect ratio taken from MaxCropSize.
 * The region is held twice: as fractional insets in _clipSide and as a pixel rectangle in
 * ClipRect.Rect. Corner drags set the vertical extent through AdjustRect, which writes the rect,
 * and change the horizontal insets directly. Image drags shift the insets and rebuild the rect
 * from them. Each pointer press calls SetOrigin to snapshot the pointer and the insets, and every
 * move works from that snapshot plus the pointer delta. UpdateClipAndTransforms then places the
 * four corner handles from the rect, and ImageResized reports the rect with the image's rendered
 * size.
 */
using System;
using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Jaltario.Components.Controls.Crop
{
	public sealed partial class CropControl
	{
	    public ImageSource Source { get; set; }
	    /// <summary>
	    /// Current crop insets, each the fraction of the image's actual width or height cut from
	    /// one edge; Left 0.25 on an 800-pixel-wide image means the region starts at x = 200.
	    /// </summary>
	    private CropSide _clipSide;
	    /// <summary>
	    /// Snapshot of _clipSide taken by SetOrigin at pointer press; CropSide is a struct, so the
	    /// assignment copies it and later moves add the pointer delta to a fixed starting point
	    /// instead of compounding.
	    /// </summary>
	    private CropSide _originalSide;
	    /// <summary>
	    /// Raised with ClipRect.Rect and ClippedImage.RenderSize when a handle or image drag ends,
	    /// and on every layout pass once the image has a nonzero desired size.
	    /// </summary>
	    public event EventHandler<ImageResizedEventArgs> ImageResized;
	    public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(object), typeof(CropControl), new PropertyMetadata(null));
	    public object ImageSource
	    {
	        get { return GetValue(ImageSourceProperty); }
	        set { SetValue(ImageSourceProperty, value); }
	    }

        /// <summary>
        /// The default Size(0,0) doesn't fire the change callback, so RectPropotion stays 0 until a
        /// size is assigned.
        /// </summary>
        public static readonly DependencyProperty MaxCropSizeProperty = DependencyProperty.Register("MaxCropSize", typeof (Size), typeof (CropControl), new PropertyMetadata(default(Size), OnMaxCropSizeChanged));

	    public Size MaxCropSize
	    {
	        get { return (Size) GetValue(MaxCropSizeProperty); }
	        set { SetValue(MaxCropSizeProperty, value); }
	    }

	    private static void OnMaxCropSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
	    {
	        ((CropControl)d).OnMaxCropSizeChanged((Size)eventArgs.NewValue);
	    }

	    private void OnMaxCropSizeChanged(Size newValue)
	    {
	        // Width over height, e.g. 400x300 gives 1.333; AdjustRect and SetDefaultCropRegion use
	        // it to tie the crop height to its width.
	        RectPropotion = newValue.Width / newValue.Height;
	    }

        private Point _dragOrigin;
	    /// <summary>
	    /// A corner drag whose aspect-corrected height is 100 pixels or less leaves ClipRect
	    /// unchanged.
	    /// </summary>
	    private const double MinCropHight = 100;
        private double RectPropotion;

	    public CropControl()
		{
			this.InitializeComponent();
			// Must run before UpdateClipAndTransforms, which writes to the handle transforms
			// cached here.
			PrepareRectangles();
            PrepareClippedImage();
            UpdateClipAndTransforms();
		    // Applies the default crop region once the image has been measured.
		    ClippedImage.LayoutUpdated += ClippedImage_LayoutUpdated;
		}

		#region Events handling

		/// <summary>
		/// Taken from each handle's RenderTransform by a direct cast, so every corner rectangle
		/// must carry a TranslateTransform.
		/// </summary>
		private TranslateTransform _topLeftTransform;
		private TranslateTransform _topRightTransform;
		private TranslateTransform _bottomLeftTransform;
		private TranslateTransform _bottomRightTransform;

        private void PrepareRectangles()
        {
            var rectangles = new[] { RectTopRight, RectTopLeft, RectBotRight, RectBotLeft };

            _topLeftTransform = (TranslateTransform)RectTopLeft.RenderTransform;
            _topRightTransform = (TranslateTransform)RectTopRight.RenderTransform;
            _bottomLeftTransform = (TranslateTransform)RectBotLeft.RenderTransform;
            _bottomRightTransform = (TranslateTransform)RectBotRight.RenderTransform;
            foreach (var currentRect in rectangles)
            {
                // Capturing keeps move events flowing to this handle after the pointer leaves its
                // small area; the origin is taken relative to ClippedImage so handle and image
                // drags share one coordinate space.
                currentRect.PointerPressed += (s, e) =>
                {
                    currentRect.CapturePointer(e.Pointer);
                    SetOrigin(e.GetCurrentPoint(ClippedImage).Position);
                };

                currentRect.PointerReleased += (s, e) =>
                {
                    currentRect.ReleasePointerCapture(e.Pointer);
                    ImageResized?.Invoke(this, new ImageResizedEventArgs(ClipRect.Rect,ClippedImage.RenderSize));
                };

                // One handler serves all four corners and tells them apart by sender.
                currentRect.PointerMoved += CurrentRectMoved;
            }
        }
        
        /// <summary>
        /// Makes the default region apply only on the first measured layout pass, not over a region
        /// the user has already changed.
        /// </summary>
        private bool _first = true;
        private void ClippedImage_LayoutUpdated(object sender, object e)
        {
            // Before the image is measured its size can be zero, and the divisions in
            // SetDefaultCropRegion would give infinite or NaN insets.
            if (ClippedImage.DesiredSize.Height == 0 ||
                ClippedImage.DesiredSize.Width == 0)
            {
                return;
            }

            if (_first)
            {
                var rect = SetDefaultCropRegion();
                ClipRect.Rect = rect;
                UpdateClipAndTransforms();
                _first = false;
            }

            // Raised on every layout pass, not just the first.
            ImageResized?.Invoke(this, new ImageResizedEventArgs(ClipRect.Rect, ClippedImage.RenderSize));
        }

        /// <summary>
        /// Builds the initial pixel rect and sets _clipSide to match. If MaxCropSize exceeds the
        /// image in either dimension, the region spans the full width from the top-left corner with
        /// height width / RectPropotion; otherwise it is MaxCropSize centred. Example: an 800x600
        /// image with MaxCropSize 400x300 gives rect (200, 150, 400, 300) and all four insets 0.25.
        /// </summary>
        private Rect SetDefaultCropRegion()
        {
            double width;
            double height;
            double x = 0;
            double y = 0;

            if (MaxCropSize.Width > ClippedImage.ActualWidth ||
                MaxCropSize.Height > ClippedImage.ActualHeight)
            {
                width = ClippedImage.ActualWidth;
                height = ClippedImage.ActualWidth/RectPropotion;
                // Top and Left keep their values (zero on the first pass); if the computed height
                // exceeds the image, this value is negative and CropSide clamps Bottom to 0 while
                // the rect keeps the larger height.
                _clipSide.Bottom = 1 - height/ClippedImage.ActualHeight;
                _clipSide.Right = 1 - width/ClippedImage.ActualWidth;
            }
            else
            {
                var widthDelta = ClippedImage.ActualWidth - MaxCropSize.Width;
                var heightDelta = ClippedImage.ActualHeight - MaxCropSize.Height;
                x = widthDelta/2;
                y = heightDelta/2;
                width = MaxCropSize.Width;
                height = MaxCropSize.Height;
                _clipSide.Top = y/ClippedImage.ActualHeight;
                _clipSide.Left = x/ClippedImage.ActualWidth;
                _clipSide.Bottom = 1 - (height + y)/ClippedImage.ActualHeight;
                _clipSide.Right = 1 - (width + x)/ClippedImage.ActualWidth;
            }

            return new Rect(x, y, width, height);
        }
        

		/// <summary>
		/// Resizes from a corner handle. The vertical part goes through AdjustRect, which derives
		/// height from the current width and aspect ratio, and Top and Bottom are then re-read from
		/// the resulting ClipRect. The horizontal part changes Left or Right directly; ClipRect
		/// picks that up on the next move, when AdjustRect recomputes the width from the insets.
		/// </summary>
		private void CurrentRectMoved(object s, Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
		{
            //Dragging
		    var nowPoint = e.GetCurrentPoint(ClippedImage).Position;
            // Pixel position of the region's left and top edges before this move changes any
            // inset.
            var left = _clipSide.Left * ClippedImage.ActualWidth;
            var top = _clipSide.Top * ClippedImage.ActualHeight;
		    // Becomes false when AdjustRect rejects the height, which limits the horizontal step
		    // below to one that widens the region.
		    var activeCorner = true;
            if (s == RectTopLeft || s == RectTopRight)
            {
                _clipSide.Top = _originalSide.Top +
                                                     (nowPoint.Y - _dragOrigin.Y) / ClippedImage.ActualHeight;
                activeCorner = AdjustRect(left, top, true);
                // Re-read from the rect so the inset matches any aspect correction or top clamp
                // made in AdjustRect.
                _clipSide.Top = ClipRect.Rect.Y / ClippedImage.ActualHeight;
                _clipSide.Bottom = 1 - (ClipRect.Rect.Y + ClipRect.Rect.Height) / ClippedImage.ActualHeight;
            }

            if (s == RectBotLeft || s == RectBotRight)
            {
                _clipSide.Bottom = _originalSide.Bottom -
                                                        (nowPoint.Y - _dragOrigin.Y) / ClippedImage.ActualHeight;
                activeCorner = AdjustRect(left, top);
                _clipSide.Bottom = 1 - (ClipRect.Rect.Y + ClipRect.Rect.Height) / ClippedImage.ActualHeight;
            }

            if (s == RectTopLeft || s == RectBotLeft)
            {
                var tempLeft = _originalSide.Left +
                               (nowPoint.X - _dragOrigin.X) / ClippedImage.ActualWidth;
                //adjustRect also considers left and right seperately, so we only set left if the hight is right
                if (activeCorner || _clipSide.Left > tempLeft)
                {
                    // With the top flush against the image edge, the top-left handle may only move
                    // inward (tempLeft greater than Left); widening there would grow the height
                    // upward past the edge.
                    if (_clipSide.Top != 0 || s == RectBotLeft || _clipSide.Left < tempLeft)
                    {
                        // CropSide also ignores widening from the bottom-left handle while Bottom
                        // is 0.
                        _clipSide.TryResizeLeftSize(tempLeft, s == RectBotLeft);
                    }
                }
            }

            if (s == RectTopRight || s == RectBotRight)
            {
                var tempRight = _originalSide.Right -
                                (nowPoint.X - _dragOrigin.X) / ClippedImage.ActualWidth;
                //adjustRect also considers left and right seperately, so we only set right if the hight is right
                if (activeCorner || _clipSide.Right > tempRight)
                {
                    // Mirrors the left-side rule for the top-right and bottom-right handles.
                    if (_clipSide.Top != 0 || s == RectBotRight || _clipSide.Right < tempRight)
                    {
                        _clipSide.TryResizeRightSize(tempRight, s == RectBotRight);
                    }
                }
            }

            // Only the handles move here; ClipRect itself was written by AdjustRect.
            UpdateClipAndTransforms();
		}

        //Return true if hight was successfuly corrected
        private bool AdjustRect(double leftX, double topY, bool isTop = false)
		{
            //Fix the hight in case it's more then the width permits
            double width = (1 - _clipSide.Right) * ClippedImage.ActualWidth - leftX;
            double hight = (1 - _clipSide.Bottom) * ClippedImage.ActualHeight - topY;
            // Forces height = width / RectPropotion, keeping the bottom fixed for top handles by
            // moving topY by the same amount. Example with ratio 4/3: width 400 and height 200
            // give 2 > 1.333, so height grows by 100 to 300 and a top handle's topY rises by 100.
            if ((width / hight) < RectPropotion)
            {
                var tempSize = hight - width / RectPropotion;
                if (isTop) { topY += tempSize; }
                hight -= tempSize;
            }
            else
            {
                var temp = width / RectPropotion - hight;
                if (isTop) { topY -= temp; }
                hight += temp;
            }
            // Heights of MinCropHight or less leave ClipRect untouched and return false.
            if (hight > MinCropHight)
            {
                // A top edge pushed above the image is pinned at 0 and the height is kept, so the
                // bottom moves down by the overshoot: topY -20 with height 300 ends at 300 instead
                // of 280.
                if (topY < 0)
                {
                    topY = 0;
                    _clipSide.Top = 0;
                    width = (1 - _clipSide.Right) * ClippedImage.ActualWidth - leftX;
                }
                ClipRect.Rect = new Rect(leftX, topY, width, hight);
                return true;
            }
            return false;
		}
        

		private void PrepareClippedImage()
		{
			// True only between a press and release on the image; captured by the lambdas below,
			// so the move handler sees its current value on each event.
			var draggingImg = false;
            ClippedImage.PointerPressed += (s, e) =>
                {
                    SetOrigin(e.GetCurrentPoint(ClippedImage).Position);
                    ClippedImage.CapturePointer(e.Pointer);
                    draggingImg = true;
                };

            ClippedImage.PointerReleased += (sender, args) =>
                {
                    draggingImg = false;
                    ClippedImage.ReleasePointerCapture(args.Pointer);
                    ImageResized?.Invoke(this, new ImageResizedEventArgs(ClipRect.Rect, ClippedImage.RenderSize));
                };

            ClippedImage.PointerMoved += (s, e) => ClippedImageMoved(e, draggingImg);

            // Only re-places the handles from the existing pixel rect; neither the rect nor the
            // insets are rescaled to the new size.
            ClippedImage.SizeChanged += (x, y) =>
            {
                UpdateClipAndTransforms();
            };
		}

        private void ClippedImageMoved(Windows.UI.Xaml.Input.PointerRoutedEventArgs e, bool draggingImg)
        {
            if (!draggingImg) { return; }

            var nowPoint = e.GetCurrentPoint(ClippedImage).Position;
            // Pointer delta as a fraction of the image size, the same units as the insets.
            var pixelsX = (nowPoint.X - _dragOrigin.X) / ClippedImage.ActualWidth;
            var pixelsY = (nowPoint.Y - _dragOrigin.Y) / ClippedImage.ActualHeight;
            MoveClippedImageX(pixelsX);
            MoveClippedImageY(pixelsY);
            // Here the insets lead and the rect is rebuilt from them, the reverse of the
            // corner-drag path.
            UpdateClippedRect();
            UpdateClipAndTransforms();
        }

		/// <summary>
		/// Shifts Left and Right by the same fraction so the width is unchanged. If either would go
		/// negative, the region is pinned flush to that edge, moving the opposite inset by what the
		/// pinned one had. Example: Left 0.1, Right 0.3 and delta -0.2 give Left 0 and Right 0.4,
		/// width still 0.6.
		/// </summary>
		private void MoveClippedImageX(double pixels)
		{
            var originalLeft = _originalSide.Left;
            var originalRight = _originalSide.Right;

		    if (originalLeft + pixels < 0)
		    {
		        var correction = _clipSide.Left - 0;
		        if (correction != 0)
                    _clipSide.Right += correction;
		        _clipSide.Left = 0;
		        return;
		    }
		    if (originalRight - pixels < 0)
		    {
		        var correction = _clipSide.Right - 0;
		        if (correction != 0)
                    _clipSide.Left += correction;
		        _clipSide.Right = 0;
		        return;
		    }

            _clipSide.Left = originalLeft + pixels;
            _clipSide.Right = originalRight - pixels;
		}

		/// <summary>
		/// Same sliding and edge pinning as MoveClippedImageX, applied to Top and Bottom.
		/// </summary>
		private void MoveClippedImageY(double pixels)
		{
            var originalTop = _originalSide.Top;
            var originalBottom = _originalSide.Bottom;

		    if (originalTop + pixels < 0)
		    {
		        var correction = _clipSide.Top - 0;
                if(correction != 0) 
                    _clipSide.Bottom += correction;
		        _clipSide.Top = 0;
		        return;
            }
		    if (originalBottom - pixels < 0)
		    {
		        var correction = _clipSide.Bottom - 0;
                if(correction != 0)
                    _clipSide.Top += correction;
		        _clipSide.Bottom = 0;
		        return;
		    }

            _clipSide.Top = originalTop + pixels;
            _clipSide.Bottom = originalBottom - pixels;
		}

		private void UpdateClippedRect()
		{
		    var left = _clipSide.Left * ClippedImage.ActualWidth;
		    var top = _clipSide.Top * ClippedImage.ActualHeight;
		    var width = (1 - _clipSide.Right) * ClippedImage.ActualWidth - left;
		    var hight = (1 - _clipSide.Bottom) * ClippedImage.ActualHeight - top;

		    // A region with no width or height leaves the previous rect in place.
		    if (width > 0 && hight > 0)
		    {
		        ClipRect.Rect = new Rect(left, top, width, hight);
		    }
		}

		/// <summary>
		/// Called on every press, handle or image, so all drags measure from where that press
		/// began.
		/// </summary>
		private void SetOrigin(Point point)
		{
			_dragOrigin = point;
		    _originalSide = _clipSide;
		}

		#endregion Events handling

		#region Fit all UI

		private void UpdateClipAndTransforms()
		{
            //Preventing the selection from being to small  
            if (_clipSide.Left + _clipSide.Right >= 1 )
            {
                // When opposite insets leave no region, Left is pulled back to leave 4% of the
                // width; e.g. Right 0.7 and Left 0.35 give Left 0.26. Only the insets change here,
                // not ClipRect.
                _clipSide.Left = 1 - _clipSide.Right - 0.04;
            }
            if (_clipSide.Top + _clipSide.Bottom >= 1)
            {
                _clipSide.Top = 1 - _clipSide.Bottom - 0.04;
            }

            //Move the affected rectangles to the correct spot
            _topLeftTransform.X = ClipRect.Rect.X;
            _topLeftTransform.Y = ClipRect.Rect.Y;
            // Right and bottom offsets subtract the image's actual size, so a rect covering the
            // whole image gives all four handles zero offset.
            _topRightTransform.X = ClipRect.Rect.X + ClipRect.Rect.Width - ClippedImage.ActualWidth;
            _topRightTransform.Y = ClipRect.Rect.Y;
            _bottomLeftTransform.X = ClipRect.Rect.X;
            _bottomLeftTransform.Y = ClipRect.Rect.Y + ClipRect.Rect.Height - ClippedImage.ActualHeight;
            _bottomRightTransform.X = ClipRect.Rect.X + ClipRect.Rect.Width - ClippedImage.ActualWidth;
            _bottomRightTransform.Y = ClipRect.Rect.Y + ClipRect.Rect.Height - ClippedImage.ActualHeight;
        }

        #endregion
        

	}
    /// <summary>
    /// Carries the crop rect in pixels relative to ClippedImage; this control passes
    /// ClippedImage.RenderSize as OriginalImageSize, the displayed size rather than the source's
    /// pixel size.
    /// </summary>
    public class ImageResizedEventArgs : EventArgs
    {
        public Rect Rect { get; set; }
        public Size OriginalImageSize { get; set; }
        public ImageResizedEventArgs(Rect rect, Size imageSize)
        {
            Rect = rect;
            OriginalImageSize = imageSize;
        }
	}
}
