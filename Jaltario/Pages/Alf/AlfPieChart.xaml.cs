/*
 * Draws a month's spending categories as a pie chart on the Root canvas, with a percentage label
 * and category icon on each slice that is wide enough. A change to either dependency property
 * rebuilds everything through InitPieSegments. With no categories it hides the pie and runs a
 * rotating clock Storyboard. With one category it draws a full ellipse. With several it splits the
 * slices into whole percentages and draws them as arc paths. For the current month it also shows
 * the total spent, passes it to IAlfManager, and projects a month-end spending forecast.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Shapes;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Strings;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Jaltario.Alf;
using Jaltario.ViewModels.Alf;
using Path = Windows.UI.Xaml.Shapes.Path;

namespace Jaltario.Pages.Alf
{
    public partial class AlfPieChart
    {
        /// <summary>
        /// Setting Data is the normal way to give the chart its input. Any new value clears and
        /// redraws the canvas.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof (AlfMonth),
            typeof (AlfPieChart), new PropertyMetadata(null, OnDataChanged));

        /// <summary>
        /// Replacing Segments also triggers a redraw, but the drawing code reads only Data. The
        /// default collection is one shared instance, because a dependency property's default value
        /// is shared by every control that uses it.
        /// </summary>
        public static readonly DependencyProperty SegmentsProperty =
            DependencyProperty.Register("Segments", typeof (ObservableCollection<AlfSegment>),
                typeof (AlfPieChart),
                new PropertyMetadata(new ObservableCollection<AlfSegment>(), OnSegmentsChanged));

        /// <summary>
        /// Absolute value of the category total, computed before drawing. DrawSegments uses it to
        /// split the percentages, and the forecast is derived from it.
        /// </summary>
        private double _allSum;
        /// <summary>
        /// Created on the first empty-data draw and kept afterwards, so later empty states restart
        /// this same clock animation instead of building a new one.
        /// </summary>
        private Storyboard _storyBoard;

        public AlfPieChart()
        {
            InitializeComponent();
            // Data is still null here, so this first call always shows the clock animation.
            InitPieSegments();
            // Passing true makes the call wait for a garbage collection before it returns the
            // memory figure. The returned value is not used.
            GC.GetTotalMemory(true);
        }

        public AlfMonth Data
        {
            get { return (AlfMonth) GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AlfPieChart)?.InitPieSegments();
        }

        public ObservableCollection<AlfSegment> Segments
        {
            get { return (ObservableCollection<AlfSegment>) GetValue(SegmentsProperty); }
            set { SetValue(SegmentsProperty, value); }
        }

        private static void OnSegmentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AlfPieChart) d).InitPieSegments();
        }


        private void InitPieSegments()
        {
            // Both forecast panels are hidden on every redraw. Only the current-month branch makes
            // PredictionText visible again.
            PredictionText.Visibility = Visibility.Collapsed;
            Prediction.Visibility = Visibility.Collapsed;
            if (Data?.CategoriesList == null || Data.CategoriesList.Count == 0)
            {
                CreateClockAnimation();
                return;
            }
            StopClockAnimation();
            _allSum = Math.Abs(Data.CategoriesList.Sum(x => x.AmountNew));
            Money sumMoney = new Money()
            {
                Amount = _allSum,
                Currency = new Currency
                {
                    Code = "RUB"
                }
            };
            TbSum.Text = $"{LocalizeStrings.Get("Сумма")}: {sumMoney}";
            TbLastModifiedDate.Text = !string.IsNullOrEmpty(Data.LastModifiedDate)
                ? $"{LocalizeStrings.Get("Данные актуальны на")} {Data.LastModifiedDate}"
                : " ";
            if (Data.FlagIsNow)
            {
                // The formatted total is published to the shared manager only for the current
                // month.
                IoC.Get<IAlfManager>().AlfAmountValue = sumMoney.ToString();
                int now = DateTime.Now.Day;
                int inMonth = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                // Projects spending linearly from the average so far. For example, 10,000 spent by
                // day 10 of a 30-day month gives 10,000 / 10 * 30 = 30,000. The division is
                // floating-point because _allSum is a double.
                double sum = _allSum/now*inMonth;
                sumMoney.Amount = sum;
                TbPrediction.Text = sumMoney.ToString();
                TbPredictionMonth.Text = Helpers.MonthToGenetiveMonth(Data.Name).ToUpper();
                PredictionText.Visibility = Visibility.Visible;

            }
            // A single slice would run from one point all the way round to the same point, and
            // that arc draws nothing. This case therefore gets its own ellipse-based drawing.
            if (Data.CategoriesList.Count == 1)
            {
                InitOneSegment();
                return;
            }
            Root.Children.Clear();
            DrawSegments(_allSum);
        }

        /// <summary>
        /// Fills the canvas with one ellipse in the category's color. At angle 0 the label and icon
        /// sit to the right of the centre. The total and forecast are computed again here the same
        /// way as in InitPieSegments.
        /// </summary>
        private void InitOneSegment()
        {
            Root.Children.Clear();
            Data.CategoriesList[0].Percent = "100%";
            Ellipse ellipse = new Ellipse
            {
                Width = Root.Width,
                Height = Root.Height,
                Fill = AlfSegment.GetColorFromHexa(Data.CategoriesList[0].Color)
            };
            Button text = GetText(0d, Data.CategoriesList[0].Percent);
            Image icon = GetIcon(0d, Data.CategoriesList[0], false);
            Root.Children.Add(ellipse);
            Root.Children.Add(text);
            Root.Children.Add(icon);
            _allSum = Math.Abs(Data.CategoriesList.Sum(x => x.AmountNew));
            Money sumMoney = new Money()
            {
                Amount = _allSum,
                Currency = new Currency
                {
                    Code = "RUB"
                }
            };
            TbSum.Text = LocalizeStrings.Get("Сумма: ") + sumMoney;
            if (Data.FlagIsNow)
            {
                IoC.Get<IAlfManager>().AlfAmountValue = sumMoney.ToString();
                int now = DateTime.Now.Day;
                int inMonth = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                double sum = _allSum/(1.0*now)*inMonth;
                sumMoney.Amount = sum;
                TbPrediction.Text = sumMoney.ToString();
                TbPredictionMonth.Text = Helpers.MonthToGenetiveMonth(Data.Name).ToUpper();
                PredictionText.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds one wedge. It starts at the rim at fromAngle, arcs clockwise to toAngle, draws a
        /// line to the centre, and closes back to the start. The radius is half of Root.Width, so
        /// Root must already be sized. The Tag holds the category index that PathOnTap reads.
        /// </summary>
        private Path GetFigure(double fromAngle, double toAngle, Brush color, int index)
        {
            double radius = Root.Width/2.0;
            Path path = new Path();
            path.Fill = color;
            PathGeometry geometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure { StartPoint = GetPoint(fromAngle, radius), IsClosed = true };
            LineSegment lineSegment = new LineSegment { Point = new Point(radius, radius) };
            ArcSegment arcSegment = new ArcSegment
            {
                IsLargeArc = (toAngle - fromAngle >= 180),
                Point = GetPoint(toAngle, radius),
                Size = new Size(radius, radius),
                SweepDirection = SweepDirection.Clockwise
            };
            pathFigure.Segments.Add(arcSegment);
            pathFigure.Segments.Add(lineSegment);
            geometry.Figures.Add(pathFigure);
            path.Data = geometry;
            path.Tag = index;
            path.Tapped += PathOnTap;
            return path;
        }

        /// <summary>
        /// Because screen y grows downward, 270 degrees is the top of the circle and angles
        /// increase clockwise. For example, angle 270 with radius 100 on a 200-wide canvas gives
        /// (100, 0).
        /// </summary>
        private Point GetPoint(double angle, double radius)
        {
            double pieCenter = Root.Width/2.0;
            return new Point(Math.Cos(angle*Math.PI/180.0)*radius + pieCenter,
                Math.Sin(angle*Math.PI/180.0)*radius + pieCenter);
        }

        private Button GetText(double angle, string text)
        {
            Button textBox = new Button
            {
                Style = ButtonForMyFinance,
                Height = 17,
                IsEnabled = false,
                Content = text,
                Tag = angle,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            TransformGroup transformGroup = new TransformGroup();
            // Measuring the angle as (360 - angle) and subtracting offsety from the top puts the
            // label at 115 units from a centre of (160,160), in the same clockwise direction that
            // GetPoint uses.
            double offsetx = 115*Math.Cos((360 - angle)*Math.PI/180.0);
            double offsety = 115*Math.Sin((360 - angle)*Math.PI/180.0);
            textBox.RenderTransform = transformGroup;
            Canvas.SetTop(textBox, 160 - offsety + 21);
            Canvas.SetLeft(textBox, 160 + offsetx - 12);
            textBox.IsEnabled = false;
            textBox.IsHitTestVisible = false;
            return textBox;
        }

        /// <summary>
        /// Places a 48x48 icon on the same 115-unit ring as the labels. The icon is lifted 30 units
        /// when a label sits below it. With no label it is lifted 24 units, half its height, so it
        /// is centred on the point.
        /// </summary>
        private Image GetIcon(double angle, AlfSegment alf, bool withoutText)
        {
            Image icon = new Image()
            {
                Height = 48,
                Width = 48,
                Stretch = Stretch.Uniform,
                Source = new BitmapImage(new Uri($"ms-appx://{Helpers.AlfCategoryIcons(alf.Name)}", UriKind.Absolute))
            };
            icon.IsHitTestVisible = false;
            TransformGroup transformGroup = new TransformGroup();
            double offsetx = 115*Math.Cos((360 - angle)*Math.PI/180.0);
            double offsety = 115*Math.Sin((360 - angle)*Math.PI/180.0);
            icon.RenderTransform = transformGroup;
            if (withoutText)
            {
                Canvas.SetTop(icon, 160 - offsety - 24);
            }
            else
            {
                Canvas.SetTop(icon, 160 - offsety - 30);
            }
            Canvas.SetLeft(icon, 160 + offsetx - 24);
            return icon;
        }

        public void DrawSegments(double sum)
        {
            foreach (AlfSegment alf in Data.CategoriesList)
            {
                alf.Amount = alf.AmountNew;
            }
            // Root is made square, matching Pie's height, before any wedge is built, because
            // GetFigure and GetPoint read Root.Width.
            Root.Height = Pie.Height;
            Root.Width = Pie.Height;
            // The first slice starts at the top of the circle.
            double fromAngle = 270;
            int percent = 100;
            double allAmount = _allSum;

            // Percentages are assigned from the last category back to the first. Each one is
            // rounded from what is left of the 100 and of the total. The first category takes the
            // remainder, so the labels add up to exactly 100. For amounts 50, 30 and 20, the last
            // gets round(20/(100/100)) = 20, leaving 80 of 80. The middle gets 30, leaving 50, and
            // the first gets 50%.
            for (int i = Data.CategoriesList.Count - 1, j = 0; i >= 0; i--, j++)
            {
                if (i != 0)
                {
                    // Once the remaining percentage or amount reaches zero, the later categories
                    // are labelled 0% and no division happens.
                    if (percent > 0 && allAmount > 0)
                    {
                        int newPercent = (int) Math.Round(Math.Abs(Data.CategoriesList[i].AmountNew)/(allAmount/percent));
                        percent -= newPercent;
                        allAmount -= Math.Abs(Data.CategoriesList[i].AmountNew);
                        Data.CategoriesList[i].Percent = $"{newPercent:0}%";
                    }
                    else
                    {
                        Data.CategoriesList[i].Percent = "0%";
                    }
                }
                else
                {
                    Data.CategoriesList[i].Percent = $"{percent:0}%";
                }
            }
            int index = 0;
            foreach (AlfSegment segment in Data.CategoriesList)
            {
                // Each slice's angle is proportional to its absolute amount. For example, 30 of a
                // total of 120 gives 90 degrees.
                double toAngle = Math.Abs(segment.Amount)/sum*360;
                Path figure = GetFigure(fromAngle, fromAngle + toAngle, AlfSegment.GetColorFromHexa(segment.Color),
                    index);
                Root.Children.Add(figure);
                // Slices wider than 45 degrees get a label and an icon. Slices between 25 and 45
                // degrees get only a centred icon. Narrower slices get neither.
                if (toAngle > 45)
                {
                    Button text = GetText(fromAngle + toAngle/2, segment.Percent);
                    Image icon = GetIcon(fromAngle + toAngle/2, segment, false);
                    Root.Children.Add(text);
                    Root.Children.Add(icon);
                }
                    
                else if (toAngle > 25)
                {
                    Image icon = GetIcon(fromAngle + toAngle / 2, segment, true);
                    Root.Children.Add(icon);
                }
                index++;
                fromAngle += toAngle;
            }
        }

        private void PredictionTap(object sender, TappedRoutedEventArgs tappedRoutedEventArgs)
        {
            // The forecast panel opens only for the current month and only when there are
            // categories.
            if (Data?.CategoriesList == null || (Data.CategoriesList.Count <= 0) || !Data.FlagIsNow) return;
            Prediction.Visibility = Visibility.Visible;
        }

        private void BtnPredictionBackClick(object sender, RoutedEventArgs e)
        {
            Prediction.Visibility = Visibility.Collapsed;
        }

        private async void BtnInfoClick(object sender, RoutedEventArgs e)
        {
            await IoC.Get<IMessageDialogService>().ShowMessage(
                LocalizeStrings.Get("Для подсчета прогноза мы рассчитываем Ваши средние расходы за 1 день и умножаем получившееся число на количество дней в месяце."),
                LocalizeStrings.Get("Прогноз расходов"));
        }

        /// <summary>
        /// Hides the pie, clears the total and date texts, and shows the clock. A Storyboard that
        /// is still active or filling is left running, so repeated empty updates do not restart it.
        /// </summary>
        private void CreateClockAnimation()
        {
            Clock.Visibility = Visibility.Visible;
            Root.Visibility = Visibility.Collapsed;
            TbSum.Text = string.Empty;
            TbLastModifiedDate.Text = string.Empty;
            if (_storyBoard != null)
            {
                if (_storyBoard.GetCurrentState() == ClockState.Active ||
                    _storyBoard.GetCurrentState() == ClockState.Filling)
                {
                    return;
                }
                _storyBoard.Begin();
                return;
            }
            // The rotations must be assigned before CreateAnimation targets RotateTransform.Angle,
            // or the property path would not resolve.
            CircleLoading.RenderTransform = new RotateTransform {CenterX = 160, CenterY = 160};
            LineOne.RenderTransform = new RotateTransform {CenterX = 0, CenterY = 1};
            LineTwo.RenderTransform = new RotateTransform {CenterX = 0, CenterY = 1};
            _storyBoard = new Storyboard();
            // Random start angles, seeded from the current millisecond, make each instance's clock
            // begin at a different position.
            Random random = new Random(DateTime.Now.Millisecond);
            int start = random.Next(0, 360);
            int start1 = random.Next(0, 360);
            int start2 = random.Next(0, 360);
            // Over the 60-second timeline, 21600 degrees is one turn per second. LineTwo's 2160
            // degrees is six turns per minute.
            _storyBoard.Children.Add(CreateAnimation(CircleLoading, start, start + 21600));
            _storyBoard.Children.Add(CreateAnimation(LineOne, start1, start1 + 21600));
            _storyBoard.Children.Add(CreateAnimation(LineTwo, start2, start2 + 2160));
            _storyBoard.Begin();
        }

        private void StopClockAnimation()
        {
            _storyBoard?.Stop();
            Root.Visibility = Visibility.Visible;
            Clock.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds a linear rotation from value1 at time zero to value2 at 60 seconds on the
        /// target's RenderTransform. The target's RenderTransform must already be a
        /// RotateTransform.
        /// </summary>
        private DoubleAnimationUsingKeyFrames CreateAnimation(DependencyObject obj, double value1, double value2)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            animation.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                Value = value1
            });
            animation.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(60)),
                Value = value2
            });
            Storyboard.SetTarget(animation, obj);
            Storyboard.SetTargetProperty(animation, "(UIElement.RenderTransform).(RotateTransform.Angle)");
            return animation;
        }

        private void PathOnTap(object sender, TappedRoutedEventArgs tappedRoutedEventArgs)
        {
            Path path = sender as Path;
            if (path == null)
                return;
            // The Tag is the position in CategoriesList that GetFigure stored. It lines up with
            // the list because DrawSegments creates the wedges in list order.
            int index = (int) path.Tag;
            // Each property is set and then reset right away, so both end up unchanged. Any
            // lasting effect comes only from whatever reacts to the assignments while they happen.
            Data.AnimatedSegment = Data.CategoriesList[index];
            Data.AnimatedSegment = null;
            Data.CategoriesList[index].IsAnimate = true;
            Data.CategoriesList[index].IsAnimate = false;
        }
    }
}
