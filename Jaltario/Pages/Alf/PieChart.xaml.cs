/*
 * Draws a rotatable pie chart of product balances on the `root` canvas and keeps `CurrentItem` set
 * to the product whose wedge sits at the top. `InitPieSegments` matches each `ItemsSource` item to
 * a product from `IProductsManager`, builds lists with and without credit cards, and calls
 * `DrawSegments`. `DrawSegments` merges small segments of one type, widens very narrow wedges,
 * assigns colours, and adds one wedge `Path` and one label `Button` per segment. Dragging rotates
 * `root` and counter-rotates the labels; on release, or on a wedge tap, a storyboard spins the
 * chart so a segment centre lands at 270°, straight up. The segment found there is passed to
 * `SelectProduct`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Interfaces;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;

namespace Jaltario.Pages.Alf
{
    #region Class info

    public partial class PieChart
    {
        #region Class properties
        /// <summary>
        /// Assigning a new collection runs `OnItemsSourceChanged`, which rebuilds every segment.
        /// The callback is tied to the property value, so adding to or removing from the same
        /// collection does not trigger it. The default collection in the metadata is one instance
        /// shared by every `PieChart`.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource",
            typeof(ObservableCollection<ProductMini>), typeof(PieChart), new PropertyMetadata(
                new ObservableCollection<ProductMini>(), OnItemsSourceChanged));

        public ObservableCollection<ProductMini> ItemsSource
        {
            get { return (ObservableCollection<ProductMini>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The callback is static, so the changed object is cast back to the chart to rebuild its
        /// own segments.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pieChart = (PieChart)d;
            pieChart.InitPieSegments();
        }

        /// <summary>
        /// One wedge of the chart. `Index` is the item's position in `ItemsSource`, which
        /// `SelectProduct` uses to read the item again. `Indexes` lists every position folded into
        /// this wedge after small segments of one type are merged.
        /// </summary>
        public class ProductSegment
        {
            public int Index;
            /// <summary>
            /// `OriginalAmount` keeps the balance as read, so `DrawSegments` can reset `Amount`
            /// before merging again on every redraw.
            /// </summary>
            public double OriginalAmount;
            public double Amount;
            /// <summary>
            /// Text shown on the wedge label; for merged wedges `DrawSegments` replaces it with the
            /// merged total.
            /// </summary>
            public string RealAmount;
            public string Color;
            public ProductType ProductType;
            /// <summary>
            /// Left, right and centre angles are degrees in the chart's unrotated frame, growing
            /// clockwise from the positive X axis. `BuildAnimation` and `RotateProductChanges`
            /// compare against them to find the wedge under the top of the circle.
            /// </summary>
            public double LeftAngle;
            public double RightAngle;
            public double CenterAngle;
            /// <summary>
            /// Starts as 2π·Amount/sum and is then adjusted for minimum width. Only its share of
            /// the total matters, because `DrawSegments` rescales all sectors to 360°.
            /// </summary>
            public double SectorAngle;
            public List<int> Indexes;
        }

        /// <summary>
        /// Absolute totals of the two lists; `SumWithCredits` also counts credit cards.
        /// </summary>
        public double Sum;
        public double SumWithCredits;
        public List<ProductSegment> ShowProducts;
        public List<ProductSegment> ShowProductsWithCredits;
        /// <summary>
        /// The list currently drawn. `DrawSegments` swaps it for a copy, so merging and removing
        /// never shrink `ShowProducts` or `ShowProductsWithCredits`.
        /// </summary>
        public List<ProductSegment> List;

        /// <summary>
        /// Filled by `DrawSegments` at the same positions as `List`; `BuildAnimation` and
        /// `RotateTextChanges` walk `_labels` to keep text upright.
        /// </summary>
        private Path[] _segments;
        private Button[] _labels;
        private bool _isScaleUp;

        /// <summary>
        /// Set when a segment tap started a rotation, so the following pointer release does not
        /// start a fling over it; every press resets it.
        /// </summary>
        private bool _segmentPrefferedTap;
        /// <summary>
        /// Holds a segment `Index` (an `ItemsSource` position), not a position in `List`;
        /// `RotateProductChanges` compares against it so the same product is not selected again.
        /// </summary>
        private int _selectedSegmentIndex;

        public CultureInfo culture;

        public static readonly DependencyProperty CurrentItemProperty =
           DependencyProperty.Register("CurrentItem",
           typeof(IProduct), typeof(PieChart), new PropertyMetadata(default(IProduct)));

        public IProduct CurrentItem
        {
            get { return (IProduct)GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        /// <summary>
        /// Pointer angle in degrees around `_center` at the last press or move; each move rotates
        /// the chart by the difference from it.
        /// </summary>
        private double _startAngle;
        private Point _center;

        /// <summary>
        /// Ring buffer of the last three move deltas, which give the fling speed. It is created on
        /// press, so before any press it is null and move and release return early. `_srIdx` is the
        /// next slot to write.
        /// </summary>
        private double[] _sr;
        private uint _srIdx;
        private Point _touchDownPoint;

        /// <summary>
        /// Text of the total shown with the chart: the localized sum caption followed by the
        /// formatted ruble amount.
        /// </summary>
        public static DependencyProperty CurrentTotalAmountString =
           DependencyProperty.Register("TotalAmountString", typeof(string), typeof(PieChart), new PropertyMetadata(""));

        public string TotalAmountString
        {
            get { return (string)GetValue(CurrentTotalAmountString); }
            set { SetValue(CurrentTotalAmountString, value); }
        }

        /// <summary>
        /// Switches the drawn list between the one with credit cards and the one without. The
        /// change redraws from lists already built, without fetching products again.
        /// </summary>
        public static DependencyProperty ShowCreditsProperty =
        DependencyProperty.Register("ShowCredits", typeof(bool),
        typeof(PieChart), new PropertyMetadata(false, OnShowCreditsChanged));

        public bool ShowCredits
        {
            get { return (bool)GetValue(ShowCreditsProperty); }
            set { SetValue(ShowCreditsProperty, value); }
        }

        /// <summary>
        /// Static callback; casts back to the chart so that instance swaps lists and redraws.
        /// </summary>
        private static void OnShowCreditsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pieChart = (PieChart)d;
            pieChart.ShowCreditsOnChanged();
        }

        /// <summary>
        /// Palette in `#RRGGBB` form, as `GetColorFromHexa` expects. `GetColors` takes from it in
        /// order and avoids giving neighbouring wedges the same entry.
        /// </summary>
        private readonly string[] _colors =
        {
            "#F799B5",//3 - Insert
            "#BA90CB",//2 - Insert
            "#EB843C",//6 - Insert
            "#B1D37A",//1 - Insert
            "#6FD0C0",//5 - Insert
            "#FFC564",
            "#E6A3BE",
            "#4AC5F2",
            "#E07CC1",
            "#26A3CE",
            "#B1D37A",
            "#5ADFC9",
            "#FFBC91",
            "#95BCCF",
            "#955FA8",
            "#6FEA65"
        };

        /// <summary>
        /// Colours chosen so far, keyed by segment `Index`. They are kept across redraws so a
        /// segment keeps its colour when the chart is rebuilt.
        /// </summary>
        private Dictionary<int, string> _savedColors;
        #endregion

        #region Life cycle
        public PieChart()
        {
            InitializeComponent();
            // InitPieSegments adds to the segment lists and GetColors reads the saved colours.
            ShowProducts = new List<ProductSegment>();
            ShowProductsWithCredits = new List<ProductSegment>();
            _savedColors = new Dictionary<int, string>();
        }

        /// <summary>
        /// Handlers are attached on load and detached on unload as a pair. Without the detach, each
        /// reload would add another set of pointer handlers.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            userControl.PointerPressed += OnPointerPressed;
            userControl.PointerMoved += OnPointerMoved;
            userControl.PointerReleased += OnPointerReleased;
        }

        private void PieChartUnloaded(object sender, RoutedEventArgs e)
        {
            userControl.PointerPressed -= OnPointerPressed;
            userControl.PointerMoved -= OnPointerMoved;
            userControl.PointerReleased -= OnPointerReleased;
        }
        #endregion

        /// <summary>
        /// Runs from the `ItemsSource` callback. It clears the canvas, fetches products, builds
        /// both segment lists, computes totals, picks the list for the current `ShowCredits` and
        /// draws it.
        /// </summary>
        private async void InitPieSegments()
        {

            if (ItemsSource == null)
                return;

            // Cleared before the await, so old wedges disappear while products load.
            root.Children.Clear();

            var listProduct = await IoC.Get<IProductsManager>().GetProductsAsync();

            ShowProducts = new List<ProductSegment>();
            ShowProductsWithCredits = new List<ProductSegment>();

            // `i` moves on for every `ItemsSource` item, including skipped ones. This keeps each
            // segment's `Index` equal to its item's position, which `SelectProduct` and
            // `SelectProductList` index `ItemsSource` with.
            int i = 0;
             
            foreach (var item in ItemsSource)
            {
                string realAmount = "";
                double amount = item.BalanceInDouble;
                // Kept before the product lookup because `Ima` products show the item's own
                // balance text, not the product's.
                string savedRealAmount = item.Balance.Trim();
                        
                var product = listProduct.FirstOrDefault(x => x.ProductId == item.ProductId);
                // Items with no matching product are left out of both lists but still use up a
                // position.
                if (product == null)
                {
                            
                    i++;
                    continue;
                }

                realAmount = product.Balance.ToString();
                        
                if (product.ProductType == ProductType.Ima)
                {
                    realAmount = savedRealAmount + " " + LocalizeStrings.Get("₽");
                }
                // Every label has that abbreviation text swapped for the localized ruble symbol.
                realAmount = realAmount.Replace("руб.", LocalizeStrings.Get("₽"));

                // Zero and negative balances are left out of both lists, so every drawn amount is
                // positive; the merge step depends on this.
                if (amount > 0)
                {
                    if (product.ProductType == ProductType.Card)
                    {
                        Card card = product as Card;
                        if (card != null)
                        {
                            // Credit cards enter only the with-credits list; other cards and all
                            // other product types enter both.
                            if (card.Type.Value == CardType.Credit)
                            {
                                AddElement(ShowProductsWithCredits, i, amount, realAmount, product.ProductType);
                                i++;
                                continue;
                            }
                        }
                        AddElement(ShowProducts, i, amount, realAmount, product.ProductType);
                        AddElement(ShowProductsWithCredits, i, amount, realAmount, product.ProductType);
                    }
                    else
                    {
                        AddElement(ShowProducts, i, amount, realAmount, product.ProductType);
                        AddElement(ShowProductsWithCredits, i, amount, realAmount, product.ProductType);
                    }
                }
                i++;
            }

            // Totals are taken before sorting; order does not change a sum.
            Sum =
                      Math.Abs(
                          ShowProducts.Sum(x => x.Amount));

            SumWithCredits =
             Math.Abs(
                 ShowProductsWithCredits.Sum(x => x.Amount));


            // Ascending order puts the smallest wedge at 0° and the largest last. `DrawSegments`
            // then rotates to and selects the last one.
            ShowProducts = ShowProducts.OrderBy(x => x.Amount).ToList();
            ShowProductsWithCredits = ShowProductsWithCredits.OrderBy(x => x.Amount).ToList();

            List = ShowCredits ? ShowProductsWithCredits : ShowProducts;

            double sum = ShowCredits ? SumWithCredits : Sum;

            // Uses the total of whichever list is shown, formatted as a RUB amount.
            TotalAmountString = LocalizeStrings.Get("Сумма") + ": " + new Money { Amount = sum, Currency = new Currency { Code = "RUB" } };

            DrawSegments(sum);
                        
        }

        /// <summary>
        /// `Amount` and `OriginalAmount` start equal; only merging in `DrawSegments` raises
        /// `Amount`.
        /// </summary>
        private void AddElement(List<ProductSegment> list, int index, double amount, string realAmount, ProductType type)
        {
            list.Add(new ProductSegment
            {
                Index = index,
                Amount = amount,
                OriginalAmount = amount,
                RealAmount = realAmount,
                ProductType = type
            });
        }

        /// <summary>
        /// Builds a wedge: start on the rim at `fromAngle`, arc clockwise to `toAngle`, line to the
        /// centre, then close back to the start. `IsLargeArc` must be set for spans of 180° or
        /// more, or the arc would take the short way round. The tap handler reads the segment from
        /// the `Tag`.
        /// </summary>
        private Path GetFigure(double fromAngle, double toAngle, Brush color, int index)
        {
            // Half the canvas width is used as the radius and as both centre coordinates.
            var r = root.Width / 2.0;

            var path = new Path {Fill = color};

            var geometry = new PathGeometry();
            var figure = new PathFigure
            {
                StartPoint = GetPoint(fromAngle, r),
                IsClosed = true
            };

            var line = new LineSegment
            {
                Point = new Point(r, r)
            };

            var arc = new ArcSegment
            {
                IsLargeArc = toAngle - fromAngle >= 180,
                Point = GetPoint(toAngle, r),
                Size = new Size(r, r),
                SweepDirection = SweepDirection.Clockwise
            };


            figure.Segments.Add(arc);
            figure.Segments.Add(line);

            geometry.Figures.Add(figure);

            path.Data = geometry;

            // Each wedge handles its own tap; see `PathTap`.
            path.Tapped += PathTap;

            path.Tag = index;
            return path;
        }

        /// <summary>
        /// Converts degrees to radians and offsets by the canvas centre (r, r). Screen Y grows
        /// downward, so growing angles move clockwise and 270° is straight up. Example: angle 0
        /// with radius r gives (2r, r), the middle of the right edge.
        /// </summary>
        private Point GetPoint(double angle, double radius)
        {
            var r = root.Width / 2.0;
            return new Point(Math.Cos(angle * Math.PI / 180) * radius + +r, Math.Sin(angle * Math.PI / 180) * radius + r);
        }

        /// <summary>
        /// Creates the amount label at radius r − 45 along the wedge's centre angle. Wedges
        /// spanning under 45° get a collapsed label. The button is disabled, so it acts only as a
        /// label.
        /// </summary>
        private Button GetText(double angle, double segment, string text)
        {
            var r = root.Width / 2.0;
            var label = new Button {Style = ButtonForMyFinance, Width = r - 5, Height = 40, Content = text, Tag = angle};

            label.HorizontalContentAlignment = HorizontalAlignment.Center;
            label.VerticalContentAlignment = VerticalAlignment.Bottom;

            label.CacheMode = new BitmapCache();
            if (segment < 45.0)
            {
                label.Visibility = Visibility.Collapsed;
            }

            // Rotates about the label's own centre. `RotateTextChanges` and the storyboard set its
            // angle to the negative of the chart's, so text stays upright while the chart turns.
            var rt = new RotateTransform
            {
                Angle = 0,
                CenterX = label.Width / 2.0,
                CenterY = label.Height / 2.0
            };


            label.RenderTransform = rt;

            // Canvas positions refer to the top-left corner, so half the size is subtracted to
            // centre the label on the point.
            var pt = GetPoint(angle, r - 45.0);
            Canvas.SetTop(label, pt.Y - label.Height/2);
            Canvas.SetLeft(label, pt.X - label.Width/2);


            label.IsEnabled = false;

            return label;
        }

        /// <summary>
        /// Draws `List` onto `root`. It merges segments while there are too many, enforces a
        /// minimum sector width, turns sectors into degree ranges, assigns colours, and adds wedges
        /// and labels. It then resets the spin animation and turns the last segment to the top.
        /// </summary>
        public void DrawSegments(double sum)
        {

            // Cleared first, so an empty list leaves nothing selected when the method returns
            // early.
            CurrentItem = null;
            List = new List<ProductSegment>(List);

            if (List.Count < 1)
                return;

            // A lone segment also gets a full-disc ellipse; the wedge loop below still runs for
            // it.
            if (List.Count == 1)
            {

                var ellipse = new Ellipse()
                {
                    Width = root.Width,
                    Height = root.Height,
                    Fill = GetColorFromHexa(_colors[0])
                };
                root.Children.Add(ellipse);
            }
            // Per-type totals decide which type is merged first. They are summed from `Amount` as
            // it stands before the reset on the next lines.
            var productAmountsByType = new Dictionary<ProductType, double>();
            foreach (ProductSegment seg in List)
            {
                if (!productAmountsByType.ContainsKey(seg.ProductType))
                    productAmountsByType[seg.ProductType] = 0;

                productAmountsByType[seg.ProductType] += seg.Amount;

                // Resets the merge state left on these shared segment objects by any earlier draw.
                seg.Indexes = new List<int>{ seg.Index };
                seg.Amount = seg.OriginalAmount;
            }
            foreach (ProductSegment seg in List)
            {
                seg.SectorAngle = 2 * Math.PI * seg.Amount / sum;
            }

            int listCount = List.Count;
            // Merges segments while there are 20 or more. `listCount` caps the passes at the
            // starting count, so the loop ends even when no type can merge. Each pass works on the
            // type with the smallest total.
            while (List.Count > 19.801980198019802 && listCount > 0)
            {
                listCount--;
                var firstType =
                    productAmountsByType.OrderBy(x => x.Value).First();

                // `KeyValueStruct` is a class, so `changeMinSeg` is an alias for one of these two
                // and writes through to it. The pair ends up holding the two lowest keys. Example
                // with amounts A=5, B=3, C=4: first=(A,5), then second=(B,3), then C replaces A
                // because 5 is the larger, giving first=(C,4), second=(B,3).
                var decreaseSegmentsFirst = new KeyValueStruct(-1, double.MaxValue);
                var decreaseSegmentsSecond = new KeyValueStruct(-1, double.MaxValue);

                KeyValueStruct changeMinSeg = decreaseSegmentsFirst;

                foreach (var segment in List)
                {
                    if (segment.ProductType == firstType.Key)
                    {
                        // A merged segment's key is its amount minus its type's total. With
                        // positive amounts that is not above zero, so it ranks ahead of single
                        // segments and later merges of that type gather into it.
                        var minAmount = segment.Indexes.Count == 1 ? segment.Amount : segment.Amount - firstType.Value;
                        if (changeMinSeg.Value > minAmount)
                        {
                            changeMinSeg.Value = minAmount;
                            changeMinSeg.Idx = segment.Index;

                            // After each replacement the alias moves to the candidate with the
                            // larger value, so the next smaller key overwrites the worse of the
                            // two.
                            changeMinSeg =
                                decreaseSegmentsFirst.Value > decreaseSegmentsSecond.Value
                                    ? decreaseSegmentsFirst
                                    : decreaseSegmentsSecond;
                        }
                    }
                }

                // After the swap, `second` always names the smaller candidate, which is folded
                // into `first`. The zeroed values are not read again, because the next pass
                // creates new objects.
                if (decreaseSegmentsFirst.Value < decreaseSegmentsSecond.Value)
                {
                    var temp = decreaseSegmentsFirst.Idx;
                    decreaseSegmentsFirst.Idx = decreaseSegmentsSecond.Idx;
                    decreaseSegmentsSecond.Idx = temp;


                    decreaseSegmentsFirst.Value= 0;
                    decreaseSegmentsSecond.Value = 0;
                }

                // Both slots found: the second segment's positions, amount and sector are added to
                // the first, and it leaves the list.
                if (decreaseSegmentsFirst.Idx != -1 && decreaseSegmentsSecond.Idx != -1)
                {
                    var first = List.First(x => x.Index == decreaseSegmentsFirst.Idx);
                    var second = List.First(x => x.Index == decreaseSegmentsSecond.Idx);

                    first.Indexes.AddRange(second.Indexes);
                    first.Amount += second.Amount;
                    first.SectorAngle += second.SectorAngle;

                    List.Remove(second);
                }
                else
                {
                    // A type with fewer than two segments cannot merge. Its total is pushed to the
                    // maximum so the ordering picks another type next pass.
                    productAmountsByType[firstType.Key] = double.MaxValue;
                }
            }


            // Totals how much the narrow sectors lack below the minimum width (`wGrStart`) and how
            // much the wider ones have above it (`wGrEnd`).
            var wGrStart = 0.0;
            var wGrEnd = 0.0;

            foreach (var seg in List)
            {
                if (seg.SectorAngle < 0.31730085801256913)
                {
                    wGrStart += 0.31730085801256913 - seg.SectorAngle;
                }
                else
                {
                    wGrEnd += seg.SectorAngle - 0.31730085801256913;
                }
            }
            
            foreach (var seg in List)
            {
                if (seg.SectorAngle < 0.31730085801256913)
                {
                    seg.SectorAngle = 0.31730085801256913;
                }
                else
                {
                    // Each wide sector gives up a share of the deficit in proportion to its
                    // excess, so the total is unchanged. Example: one sector lacks 0.2, two others
                    // exceed by 1 and 3; they shrink by 0.05 and 0.15.
                    var w = seg.SectorAngle - 0.31730085801256913;
                    var q = (wGrStart*w)/wGrEnd;
                    seg.SectorAngle = seg.SectorAngle - q;
                }
            }


            foreach (var seg in List)
            {
                // A merged wedge shows its merged total, keeping the text before the first comma.
                // With a comma decimal separator, 1234,5 becomes "1234".
                if (seg.Indexes.Count > 1)
                {
                    seg.RealAmount = seg.Amount.ToString(culture).Split(',')[0] + " " + LocalizeStrings.Get("₽");
                }
            }
            // Sectors are rescaled so they add up to 360°. Example: adjusted sectors of 1 and 3
            // give 90° and 270°.
            sum = List.Sum(x => x.SectorAngle);
            var curSector = 0.0;
            
            // Colours are worked out over the with-credits list and taken by position `i`.
            var colors = GetColors(ShowProductsWithCredits);
            _segments = new Path[List.Count];
            _labels = new Button[List.Count];
            var i = 0;
            foreach (var seg in List)
            {
                seg.Color = colors[i];
                var curSectorAngle = (Math.Abs(seg.SectorAngle) / sum) * 360;
                var figure = GetFigure(curSector, curSector + curSectorAngle, GetColorFromHexa(seg.Color), seg.Index);
                var button = GetText(curSector + curSectorAngle / 2, curSectorAngle, seg.RealAmount);

                root.Children.Add(figure);
                root.Children.Add(button);

                _segments[i] = figure;
                _labels[i] = button;

                i++;

                // Stored angles are in the unrotated frame; the current rotation is applied only
                // through `root`'s transform.
                seg.LeftAngle = curSector;
                seg.RightAngle = curSector + curSectorAngle;
                seg.CenterAngle = curSector + curSectorAngle / 2;
                curSector += curSectorAngle;
            }            

            // The storyboard holds animations aimed at the old labels, so it is cleared and
            // rebuilt on the next spin. Stopping a storyboard returns the animated angle to its
            // base value, so the current angle is written back and the new labels are
            // counter-rotated to match.
            var rootAngle = ((RotateTransform)root.RenderTransform).Angle;
            rotateStoryBoard.Stop();
            rotateStoryBoard.Children.Clear();
            ((RotateTransform)root.RenderTransform).Angle = rootAngle;
            RotateTextChanges(rootAngle);

            // Spins the last segment to the top and makes it the current product.
            RotateOnTap((int)_segments.Last().Tag);
            SelectProduct((int)_segments.Last().Tag);
        }

        /// <summary>
        /// The wedge's `Tag` carries its segment `Index`. Marking the event handled keeps the tap
        /// from bubbling to ancestors.
        /// </summary>
        private void PathTap(object sender, TappedRoutedEventArgs e)
        {
            var path = sender as Path;
            var idx = (int)path.Tag;
            if (idx != -1)
                RotateOnTap(idx);
            e.Handled = true;
        }

        /// <summary>
        /// Finds the chart-frame angle now under the top of the circle and rotates by the shortest
        /// turn that brings the segment's centre there. Example: root at 30° gives 270 − 30 = 240;
        /// a centre of 200 gives +40; after the turn that centre shows at 200 + 70 = 270.
        /// </summary>
        private void RotateOnTap(int segmentIdx)
        {
            var seg = List.First(x => x.Index == segmentIdx);
            var rootAngle = ((RotateTransform)root.RenderTransform).Angle;

            var tmp = rootAngle;

            // The cast applies before `%`, so the angle is truncated to a whole number, then
            // wrapped into 0–359.
            var tmp1 = (int) tmp%360;
            if (tmp1 < 0)
            {
                tmp1 += 360;
            }
            tmp1 = 270 - tmp1;
            if (tmp1 < 0)
            {
                tmp1 += 360;
            }
            // Normalising into −180..180 makes the spin take the shorter direction.
            var deltaAngle = tmp1 - seg.CenterAngle;
            if (deltaAngle > 180)
            {
                deltaAngle = deltaAngle - 360;
            }
            if (deltaAngle < -180)
            {
                deltaAngle = 360 + deltaAngle;
            }
            tmp += deltaAngle;

            // Tells the coming pointer release not to start a fling over this rotation.
            _segmentPrefferedTap = true;
            if (rotateStoryBoard.GetCurrentState() == ClockState.Active)
                rotateStoryBoard.Pause();

            // Reuses or creates the storyboard's animations with these endpoints, starting 1° past
            // the current angle.
            BuildAnimation(rootAngle + 1.0, tmp);
            rotateStoryBoard.Begin();
        }

        /// <summary>
        /// Sets `CurrentItem` for a segment. The product list is waited for synchronously through
        /// `Result`. A single segment maps straight to its `ItemsSource` item; a merged one becomes
        /// an aggregate item.
        /// </summary>
        private void SelectProduct(int segmentIdx)
        {
            _selectedSegmentIndex = segmentIdx;
            var seg = List.First(x => x.Index == segmentIdx);
            var products = IoC.Get<IProductsManager>().GetProductsAsync().Result;

            if (seg.Indexes.Count == 1)
            {
                var tappedResource = ItemsSource[segmentIdx];
                CurrentItem = products.FirstOrDefault(x => x.ProductId == tappedResource.ProductId);
            }
            else
            {
                SelectProductList(seg, products);
            }
        }

        /// <summary>
        /// Builds an aggregate `ListProduct` for a merged wedge. It carries the products behind
        /// each stored position, a type-specific title, icon and count phrase, and the merged
        /// amount in RUB.
        /// </summary>
        private void SelectProductList(ProductSegment segment, List<IProduct> products)
        {
            var values = new List<IProduct>();

            foreach (var index in segment.Indexes)
            {
                var tappedResource = ItemsSource[index];
                var prod = products.FirstOrDefault(x => x.ProductId == tappedResource.ProductId);
                // Positions whose product is not found are left out, so `Products` can be shorter
                // than the count in the caption.
                if (prod != null)
                {
                    values.Add(prod);
                }
            }

            // Below 5 items one localized word form is used, otherwise another; the type checks
            // below override the generic pair.
            var n = segment.Indexes.Count;
            var name = n < 5 ? LocalizeStrings.Get("Продукта") : LocalizeStrings.Get("продуктов"); //Имя семантической группы записей

            if (segment.ProductType == ProductType.Card)
            {
                name = n < 5 ? LocalizeStrings.Get("Карты") : LocalizeStrings.Get("карт");
            }
            if (segment.ProductType == ProductType.Deposit)
            {
                name = n < 5 ? LocalizeStrings.Get("Вклады") : LocalizeStrings.Get("вкладов");
            }
            if (segment.ProductType == ProductType.Loan)
            {
                name = n < 5 ? LocalizeStrings.Get("Кредиты") : LocalizeStrings.Get("кредитов");
            }
            if (segment.ProductType == ProductType.Ima)
            {
                name = n < 5 ? LocalizeStrings.Get("Металлические счета") : LocalizeStrings.Get("металлических счетов");
            }
            if (segment.ProductType == ProductType.Target)
            {
                name = n < 5 ? LocalizeStrings.Get("Цели") : LocalizeStrings.Get("целей");
            }
            
            // Lower-cased because it is placed in the middle of the caption sentence.
            name = name.ToLower();

            var title = LocalizeStrings.Get("Продукта");

            if (segment.ProductType == ProductType.Card)
            {
                title = LocalizeStrings.Get("Карты");
            }
            if (segment.ProductType == ProductType.Deposit)
            {
                title = LocalizeStrings.Get("Вклады");
            }
            if (segment.ProductType == ProductType.Loan)
            {
                title = LocalizeStrings.Get("Кредиты");
            }
            if (segment.ProductType == ProductType.Ima)
            {
                title = LocalizeStrings.Get("Металлические счета");
            }
            if (segment.ProductType == ProductType.Target)
            {
                title = LocalizeStrings.Get("Цели");
            }

            // The `Id` field carries the icon path; any type not matched below keeps the deposit
            // icon.
            string icon = "/Resources/Images/icn_depos.png";
            if (segment.ProductType == ProductType.Card)
            {
                icon = "/Resources/Images/Cards/card_offer.png";
            }
            if (segment.ProductType == ProductType.Deposit)
            {
                icon = "/Resources/Images/icn_depos.png";
            }
            if (segment.ProductType == ProductType.Loan)
            {
                icon = "/Resources/Images/icn_cred.png";
            }
            if (segment.ProductType == ProductType.Ima)
            {
                icon = "/Resources/Images/Ima/icn_OMS_Ag.png";
            }
            if (segment.ProductType == ProductType.Target)
            {
                icon = "/Resources/Images/Targets/icn_target_big_other.png";
            }
            
            var product = new ListProduct
            {
                Id = icon,
                Name = title,
                SubName = String.Format(LocalizeStrings.Get("Мы суммировали {0} {1}"), n, name), 
                Products = values, 
                Balance = new Money
                {
                    Amount = segment.Amount,
                    Currency = new Currency
                    {
                        Code = "RUB"
                    }
                }
            };

            CurrentItem = product;
        }

        /// <summary>
        /// Starts a drag. It records the pointer angle in degrees around `_center` and the press
        /// point, resets the fling buffer and the tap flag, and pauses a running spin so the finger
        /// takes over.
        /// </summary>
        private void OnPointerPressed(object obj, PointerRoutedEventArgs e)
        {
            try
            {
                var p = e.GetCurrentPoint(main).Position;
                _srIdx = 0;
                _sr = new double[3];
                // `Atan2` gives radians between −π and π, converted here to degrees.
                _startAngle = Math.Atan2(p.Y - _center.Y, p.X - _center.X) / Math.PI * 180;
                _touchDownPoint = p;
                _segmentPrefferedTap = false;
                if (rotateStoryBoard.GetCurrentState() == ClockState.Active)
                    rotateStoryBoard.Pause();
            }
            catch (ArgumentException argumentException)
            {
                //PieChart crashed as New CurrentPoint is hard to get with underlying unmanaged resources
            }

        }


        /// <summary>
        /// Rotates the chart by the angle change since the last event, keeps labels upright, and
        /// updates the selection while dragging.
        /// </summary>
        private void OnPointerMoved(object obj, PointerRoutedEventArgs e)
        {
            try
            {
                // Moves without contact, such as a hovering mouse, are ignored.
                if (_sr == null || !e.Pointer.IsInContact)
                    return;
                var p = e.GetCurrentPoint(main).Position;
                var curAngle = Math.Atan2(p.Y - _center.Y, p.X - _center.X) / Math.PI * 180;
                var delt = curAngle - _startAngle;

                var rotBase = (RotateTransform)root.RenderTransform;
                rotBase.Angle += (curAngle - _startAngle);

                RotateTextChanges(rotBase.Angle);
                RotateProductChanges(rotBase.Angle);
                _startAngle = curAngle;

                // `Atan2` jumps at ±180°, so a change over 280° is wrapped. Example: moving from
                // 179° to −179° gives −358, stored as +2.
                if (Math.Abs(delt) > 280)
                {
                    delt += delt < 0 ? 360 : -360;
                }
                // Only the last three deltas are kept; the index cycles 0, 1, 2.
                _sr[_srIdx] = delt;
                _srIdx = (++_srIdx) % 3;
            }
            catch (ArgumentException argumentException)
            {
                //PieChart crashed as New CurrentPoint is hard to get with underlying unmanaged resources
            }

        }

        /// <summary>
        /// Ends a drag. A release within 3 pixels of the press, or after a wedge tap, counts as a
        /// tap. Otherwise the chart flings using the average of the last three deltas.
        /// </summary>
        private void OnPointerReleased(object obj, PointerRoutedEventArgs e)
        {
            try
            {
                if (_sr == null)
                    return;
                var p = e.GetCurrentPoint(main).Position;

                var curAngle = Math.Atan2(p.Y - _center.Y, p.X - _center.X) / Math.PI * 180;
                var delt = curAngle - _startAngle;
                var p1 = _touchDownPoint;

                // Straight-line distance between the press and release points, in pixels.
                var d = Math.Sqrt((p1.X - p.X) * (p1.X - p.X) + (p1.Y - p.Y) * (p1.Y - p.Y));


                _segmentPrefferedTap = (d < 3 && _srIdx < 4) || _segmentPrefferedTap;

                if (!_segmentPrefferedTap)
                {

                    // Slots not yet written still hold zero and pull the average down.
                    delt = _sr.Average();
                    if (Math.Abs(delt) > 280)
                    {
                        delt += delt < 0 ? 360 : -360;
                    }


                    // Selects the product where the fling will stop before the animation starts.
                    var rDelt = BuildAnimation(delt);

                    RotateProductChanges(rDelt);

                    rotateStoryBoard.Begin();
                }
            }
            catch (ArgumentException argumentException)
            {
                //PieChart crashed as New CurrentPoint is hard to get with underlying unmanaged resources
            }

        }

        /// <summary>
        /// Plans a fling: it starts one delta past the current angle and ends nine deltas past it,
        /// then moves the end so the wedge landing at the top is centred. Example: angle 0, delta
        /// 10 gives an end of 90 and top chart angle 180; a wedge centred at 170 adds 10, so the
        /// end is 100.
        /// </summary>
        private double BuildAnimation(double delt)
        {
            if (!List.Any()) return 0.0;

            var angle = ((RotateTransform)root.RenderTransform).Angle;
            var start = angle + delt;
            var end = angle + delt * 9;

            // Same mapping as in `RotateOnTap`: the chart-frame angle under the top at the end
            // angle.
            var tmp = (int)end % 360;
            if (tmp < 0)
            {
                tmp += 360;
            }
            tmp = 270 - tmp;
            if (tmp < 0)
            {
                tmp += 360;
            }
            // Finds the wedge whose half-open range holds that angle and adjusts the end so its
            // centre lands at the top.
            var seg = List.First(x => x.LeftAngle <= tmp && x.RightAngle > tmp);
            var deltaAngle = tmp - seg.CenterAngle;
            end += deltaAngle;

            BuildAnimation(start, end);

            // Returns the final root angle so the caller can select the product there.
            return end;
        }

        /// <summary>
        /// The storyboard keeps one animation for `root` followed by one per label, with labels
        /// using negated angles. Later calls rewrite the existing keyframes instead of adding more.
        /// </summary>
        private void BuildAnimation(double start, double end)
        {
            // Empty on the first spin after `DrawSegments` clears it; `root`'s animation is added
            // first, which the update branch below relies on.
            if (rotateStoryBoard.Children.Count == 0)
            {
                rotateStoryBoard.Children.Add(CreateAnimation(root, start, end));
                foreach (var lbl in _labels)
                {
                    rotateStoryBoard.Children.Add(CreateAnimation(lbl, -start, -end));
                }
            }
            else
            {
                // Every animation is first given label values, then the first one is set back to
                // `root`'s positive values.
                foreach (var timeline in rotateStoryBoard.Children)
                {
                    var ani = timeline as DoubleAnimationUsingKeyFrames;
                    if (ani != null)
                    {
                        ani.KeyFrames.First().Value = -start;
                        ani.KeyFrames.Last().Value = -end;
                    }
                }

                var aniRoot = rotateStoryBoard.Children.First() as DoubleAnimationUsingKeyFrames;
                if (aniRoot != null)
                {
                    aniRoot.KeyFrames.First().Value = start;
                    aniRoot.KeyFrames.Last().Value = end;
                }
            }
        }

        /// <summary>
        /// Two keyframes: `value1` at once, then a cubic ease-out to `value2` over 0.9 seconds.
        /// </summary>
        private DoubleAnimationUsingKeyFrames CreateAnimation(DependencyObject obj, double value1, double value2)
        {
            var kf = new DoubleAnimationUsingKeyFrames();

            kf.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                Value = value1
            });

            kf.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.9)),
                Value = value2,
                EasingFunction = new CubicEase
                {
                    EasingMode = EasingMode.EaseOut
                }
            });

            // The property path needs the target's `RenderTransform` to be a `RotateTransform`;
            // `root` and every label from `GetText` have one.
            Storyboard.SetTarget(kf, obj);
            Storyboard.SetTargetProperty(kf, @"(UIElement.RenderTransform).(RotateTransform.Angle)");

            return kf;
        }

        /// <summary>
        /// After a spin ends, selects the product at the final angle in case the planned stop
        /// changed.
        /// </summary>
        private void RotateStoryBoardCompleted(object sender, object o)
        {

            RotateProductChanges(((RotateTransform)root.RenderTransform).Angle);
        }

        /// <summary>
        /// Sets each label to the negative of the chart angle so text stays upright; it does
        /// nothing while `_isScaleUp` is set or before any labels exist.
        /// </summary>
        private void RotateTextChanges(double rootAngle)
        {
            if (_isScaleUp || _labels == null)
                return;

            foreach (var label in _labels)
            {
                var labelRotateTransform = label.RenderTransform as RotateTransform;
                if (labelRotateTransform != null)
                    labelRotateTransform.Angle = -rootAngle;
            }
        }
        
        /// <summary>
        /// Maps a root angle to the wedge under the top and selects it only if it differs from the
        /// current one. Example: root 400 wraps to 40, so chart angle 230 is at the top.
        /// </summary>
        private void RotateProductChanges(double rootAngle)
        {

            if (!List.Any())
                return;

            var tmp = (int)rootAngle % 360;
            if (tmp < 0)
            {
                tmp += 360;
            }
            tmp = 270 - tmp;
            if (tmp < 0)
            {
                tmp += 360;
            }
            var seg = List.First(x => x.LeftAngle <= tmp && x.RightAngle > tmp);
            if (seg.Index != _selectedSegmentIndex)
                SelectProduct(seg.Index);
        }

        #region Utils
       
        /// <summary>
        /// Parses `#RRGGBB` into an opaque colour. Example: `#FF8000` gives 255, 128, 0.
        /// </summary>
        public static SolidColorBrush GetColorFromHexa(string hexaColor)
        {
          
            return new SolidColorBrush(Color.FromArgb(255,
                Convert.ToByte(hexaColor.Substring(1, 2), 16),
                Convert.ToByte(hexaColor.Substring(3, 2), 16),
                Convert.ToByte(hexaColor.Substring(5, 2), 16)));
        }

        /// <summary>
        /// Returns null when the segment has no recorded colour.
        /// </summary>
        private string GetSavedColor(int index)
        {
            string color;
            return _savedColors.TryGetValue(index, out color) ? color : null;
        }

        /// <summary>
        /// Returns one colour per segment in list order and stores choices in `_savedColors`. With
        /// saved colours, each segment keeps its own unless it matches a neighbour's; otherwise the
        /// palette is used in order.
        /// </summary>
        private List<string> GetColors(List<ProductSegment> products)
        {
            var colorsList = new List<string>(_colors);
            var colors = new Dictionary<int, string>(_savedColors);

            var returnList = new List<string>();
            // The saved-colour branch runs once any colour is recorded, so every draw after the
            // first takes it.
            if (colors.Count > 0)
            {
                for (var i = 0; i < products.Count; i++)
                {
                    // Фа-фа-фа, бегает по кругу и заливает кружочки разными цветами

                    var first = i == (products.Count - 1) ? products[0] : products[i + 1];
                    // Neighbours wrap around, because the first and last wedges touch on the
                    // circle.
                    var second = i == 0 ? products[(products.Count - 1)] : products[i - 1];

                    var firstColor = GetSavedColor(first.Index);
                    var secondColor = GetSavedColor(second.Index);
                    var curColor = GetSavedColor(products[i].Index);

                    // The recorded colour is kept only when it differs from both neighbours'
                    // recorded colours.
                    if (curColor != null && !curColor.Equals(firstColor) && !curColor.Equals(secondColor))
                    {
                        returnList.Add(curColor);
                    }
                    else
                    {
                        // Otherwise the first palette entry not recorded for either neighbour is
                        // used.
                        var colorsNew = new List<string>(colorsList);
                        colorsNew.Remove(firstColor);
                        colorsNew.Remove(secondColor);

                        returnList.Add(colorsNew.First());
                        // An existing record for this index is not replaced here, even when
                        // another colour was just returned.
                        if (!colors.ContainsKey(products[i].Index))
                        {
                            colors.Add(products[i].Index, colorsNew.First());
                        }
                    }
                }
            }
            else
            {
                // First colouring: walks the palette in order, refilling it when it runs out.
                var colorsNew = new List<string>(colorsList);

                for (var i = 0; i < products.Count; i++)
                {
                    // Фа-фа-фа, бегает по кругу и заливает кружочки разными цветами
                    if (i == (products.Count - 1) && returnList.Any())
                        colorsNew.Remove(returnList.First());

                    // A refilled palette drops the colour just used, so two adjacent wedges do not
                    // repeat it across the refill.
                    if (colorsNew.Count==0)
                    {
                        colorsNew.AddRange(colorsList);
                        colorsNew.Remove(returnList.Last());

                        if (i == (products.Count - 1) && returnList.Any())
                            colorsNew.Remove(returnList.First());
                    }

                    returnList.Add(colorsNew.First());
                    // Recorded for later draws; duplicate segment indexes in one list would make
                    // `Add` throw.
                    colors.Add(products[i].Index, colorsNew.First());
                    colorsNew.RemoveAt(0);
                }
            }

            // The working copy becomes the saved map only after the whole list is coloured.
            _savedColors = colors;

            return returnList;
        }
       
        /// <summary>
        /// Swaps to the list and total for the new `ShowCredits`, updates the total text, clears
        /// the canvas and redraws.
        /// </summary>
        private void ShowCreditsOnChanged()
        {
            List = ShowCredits ? ShowProductsWithCredits : ShowProducts;
            double sum = ShowCredits ? SumWithCredits : Sum;

            TotalAmountString = LocalizeStrings.Get("Сумма") + ": " + new Money { Amount = sum, Currency = CurrenciesDictionary.RUB };
            root.Children.Clear();
            DrawSegments(sum);
        }

        /// <summary>
        /// A class, not a struct, so the merge loop can change a candidate through an alias.
        /// </summary>
        public class KeyValueStruct
        {
            public int Idx;
            public double Value;

            public KeyValueStruct(int idx, double value)
            {
                Idx = idx;
                Value = value;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Shows a localized explanation of how the total is formed in a message dialog.
        /// </summary>
        private async void InfoOnTap(object sender, TappedRoutedEventArgs tappedRoutedEventArgs)
        {
            var str = LocalizeStrings.Get("Мы суммируем остатки на Ваших дебетовых картах, вкладах и счетах. Для металлических и валютных карт и счетов, мы делаем пересчет по курсу Центрального банка России и добавляем получившуюся сумму в общий баланс всего.");
            await IoC.Get<IMessageDialogService>().ShowMessage(str);
        }
    }
}
