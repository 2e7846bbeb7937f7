/*
 * Draws a ring-shaped progress indicator as a single Path on a named Canvas and keeps a percentage
 * string for display. OnApplyTemplate looks up the canvas and text block by name, and nothing is
 * drawn until the canvas has been found. A render-size change first works out the centre and radii
 * from the control's size, then turns the clamped Value into a sweep angle and percentage, then
 * rebuilds the Path. A Value change repeats the last two steps with the current radii. The
 * geometry is shared through dependency properties, so those properties must be current before
 * ConstructPath reads them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MimeTec.Applications.CEX.Controls
{
    /// <summary>
    /// Interaction logic for CircularProgress.xaml
    /// </summary>
    public partial class CircularProgress : UserControl
    {
        #region Constructor

        public CircularProgress()
        {           
            InitializeComponent();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Inner radius as a fraction of the ring's outer radius, which sets the thickness of the
        /// band.
        /// </summary>
        private const double HOLEPERC = 3.0 / 4.0;
        /// <summary>
        /// Fraction of half the smaller side used as the outer radius, leaving a small margin so
        /// the stroke stays inside the control.
        /// </summary>
        private const double EDGEPERC = 23.0 / 25.0;
        private Canvas _pieCanvas;
        private TextBlock _percentText;

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty CentreXProperty =
            DependencyProperty.Register("CentreX", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty CentreYProperty =
            DependencyProperty.Register("CentreY", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty DiameterProperty =
            DependencyProperty.Register("Diameter", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(CircularProgress), new PropertyMetadata(Brushes.Blue)); 

        public static readonly DependencyProperty InnerDiameterProperty =
            DependencyProperty.Register("InnerDiameter", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(CircularProgress), new PropertyMetadata(100d));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty OuterDiameterProperty =
            DependencyProperty.Register("OuterDiameter", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty PercentProperty =
            DependencyProperty.Register("Percent", typeof(string), typeof(CircularProgress), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register("RotationAngle", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(CircularProgress), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d, OnProgressValueChanged));

        public static readonly DependencyProperty WedgeAngleProperty =
            DependencyProperty.Register("WedgeAngle", typeof(double), typeof(CircularProgress), new PropertyMetadata(0d));

        #endregion

        #region Public Properties

        public double CentreX
        {
            set => SetValue(CentreXProperty, value);
            get => (double)GetValue(CentreXProperty);
        }

        public double CentreY
        {
            set => SetValue(CentreYProperty, value);
            get => (double)GetValue(CentreYProperty);
        }

        public double Diameter
        {
            set
            {
                // Equal values skip SetValue; bindings and styles call SetValue directly and
                // bypass this wrapper and its check.
                if (value != Diameter)
                    SetValue(DiameterProperty, value);
            }
            get => (double)GetValue(DiameterProperty);
        }

        public Brush Fill
        {
            set => SetValue(FillProperty, value);
            get => (Brush)GetValue(FillProperty);
        }

        public double InnerDiameter
        {
            set
            {
                if (value != InnerDiameter)
                    SetValue(InnerDiameterProperty, value);
            }
            get => (double)GetValue(InnerDiameterProperty);
        }

        public double InnerRadius
        {
            set => SetValue(InnerRadiusProperty, value);
            get => (double)GetValue(InnerRadiusProperty);
        }

        public double Maximum
        {
            set
            {
                if (value != Maximum)
                    SetValue(MaximumProperty, value);
            }
            get => (double)GetValue(MaximumProperty);
        }

        public double Minimum
        {
            set
            {
                if (value != Minimum)
                    SetValue(MinimumProperty, value);
            }
            get => (double)GetValue(MinimumProperty);
        }

        public double OuterDiameter
        {
            set
            {
                if (value != OuterDiameter)
                    SetValue(OuterDiameterProperty, value);
            }
            get => (double)GetValue(OuterDiameterProperty);
        }

        public string Percent
        {
            set
            {
                if (value != Percent)
                    SetValue(PercentProperty, value);
            }
            get => (string)GetValue(PercentProperty);
        }

        public double Radius
        {
            set => SetValue(RadiusProperty, value);
            get => (double)GetValue(RadiusProperty);
        }

        public double RotationAngle
        {
            set => SetValue(RotationAngleProperty, value);
            get => (double)GetValue(RotationAngleProperty);
        }

        public Brush Stroke
        {
            set => SetValue(StrokeProperty, value);
            get => (Brush)GetValue(StrokeProperty);
        }

        public double Value
        {
            set
            {
                // The guard only applies to calls through this wrapper; the registered callback
                // redraws the ring on any real change of the dependency property.
                if (value != Value)
                    SetValue(ValueProperty, value);
            }
            get => (double)GetValue(ValueProperty);
        }

        public double WedgeAngle
        {
            set => SetValue(WedgeAngleProperty, value);
            get => (double)GetValue(WedgeAngleProperty);
        }

        #endregion

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both lookups go through FindElement, which returns null when there is no template or
            // FindName throws, so either field can stay null.
            _percentText = (TextBlock)FindElement("PercentText");
            _pieCanvas = (Canvas)FindElement("PieCanvas");
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Sizes must be set before CalculateDimensions and AddPathToCanvas, because
            // ConstructPath reads CentreX, CentreY, Radius and InnerRadius.
            CalculateSizes(sizeInfo.NewSize.Height, sizeInfo.NewSize.Width);
            CalculateDimensions();
            AddPathToCanvas();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Change callback registered on ValueProperty; it redraws using the radii from the most
        /// recent size change.
        /// </summary>
        private static void OnProgressValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CircularProgress circularProgress = d as CircularProgress;
            circularProgress.AddPathToCanvas();
        }

        /// <summary>
        /// Does nothing until OnApplyTemplate has found the canvas; otherwise it replaces whatever
        /// the canvas holds with one newly built Path.
        /// </summary>
        private void AddPathToCanvas()
        {
            if (_pieCanvas == null)
                return;

            CalculateDimensions();
            _pieCanvas.Children.Clear();
            _pieCanvas.Children.Add(ConstructPath());
        }

        /// <summary>
        /// Clamps Value to the Minimum..Maximum range and maps it linearly onto 0..360 degrees.
        /// With Value 37.456, Minimum 0 and Maximum 100: Count becomes 37.46, WedgeAngle 134.856,
        /// and Percent "37%".
        /// </summary>
        private void CalculateDimensions()
        {
            // round to 2 digits
            double Count = Math.Round(Value, 2);

            if (Count > Maximum)
                Count = Maximum;

            if (Count < Minimum)
                Count = Minimum;

            // Count equal to Minimum gives 0 degrees and Count equal to Maximum gives exactly 360,
            // which sends ConstructPath to its full-ring branch.
            WedgeAngle = (Count - Minimum) * 360.0 / (Maximum - Minimum);

            // The "0%" format multiplies by 100 and rounds to a whole number; the invariant
            // culture keeps the symbol and its placement fixed across locales.
            Percent = (WedgeAngle / 360.0).ToString("0%", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Centres the ring and sizes it from the smaller dimension. For 200 wide by 100 tall:
        /// centre (100, 50), OuterDiameter 100, Radius 46, Diameter 92, InnerRadius 34.5,
        /// InnerDiameter 69.
        /// </summary>
        private void CalculateSizes(double NewHeight, double NewWidth)
        {
            CentreX = NewWidth / 2.0;
            CentreY = NewHeight / 2.0;
            OuterDiameter = Math.Min(CentreX, CentreY) * 2.0;
            Radius = Math.Min(CentreX, CentreY) * EDGEPERC;
            Diameter = OuterDiameter * EDGEPERC;
            InnerRadius = Radius * HOLEPERC;
            InnerDiameter = InnerRadius * 2.0;
        }

        private Path ConstructPath()
        {
            // A full sweep cannot be drawn with arcs whose start and end points coincide, so the
            // complete ring is drawn as two concentric circles instead. The EvenOdd rule leaves
            // the inner circle unfilled, forming the hole.
            if (WedgeAngle >= 360.0)
            {
                return new Path
                {
                    Fill = Fill,
                    Stroke = Stroke,
                    StrokeThickness = 1.0,
                    Data = new GeometryGroup
                    {
                        FillRule = FillRule.EvenOdd,
                        Children = new GeometryCollection
                            {
                                new EllipseGeometry
                                {
                                    Center = new Point(CentreX, CentreY),
                                    RadiusX = Radius,
                                    RadiusY = Radius
                                },
                                new EllipseGeometry
                                {
                                    Center = new Point(CentreX, CentreY),
                                    RadiusX = InnerRadius,
                                    RadiusY = InnerRadius
                                }
                            }
                    }
                };
            }
            // Points are computed relative to the centre. Angles run clockwise from twelve
            // o'clock, and RotationAngle moves where the wedge starts.
            Point StartInnerPoint = CartesianCoordinate(RotationAngle, InnerRadius);
            Point EndInnerPoint = CartesianCoordinate(RotationAngle + WedgeAngle, InnerRadius);
            Point StartOuterPoint = CartesianCoordinate(RotationAngle, Radius);
            Point EndOuterPoint = CartesianCoordinate(RotationAngle + WedgeAngle, Radius);
            // Offset moves each point by the centre so it lands in the canvas's coordinate space.
            StartInnerPoint.Offset(CentreX, CentreY);
            EndInnerPoint.Offset(CentreX, CentreY);
            StartOuterPoint.Offset(CentreX, CentreY);
            EndOuterPoint.Offset(CentreX, CentreY);
            // Two arcs can join the same two points, and IsLargeArc picks the longer one. For
            // example, 270 degrees needs the large arc, while 90 degrees needs the small one.
            bool Big = WedgeAngle > 180.0;
            Size outerArcSize = new Size(Radius, Radius);
            Size innerArcSize = new Size(InnerRadius, InnerRadius);

            // Outline of the ring segment: a radial line outward, the outer arc clockwise, a
            // radial line inward, then the inner arc counterclockwise back to the start point.
            PathFigure pathFigure = new PathFigure
            {
                StartPoint = StartInnerPoint,
                Segments = new PathSegmentCollection
                {
                    new LineSegment
                    {
                        Point = StartOuterPoint
                    },
                    new ArcSegment
                    {
                        Point = EndOuterPoint,
                        Size = outerArcSize,
                        IsLargeArc = Big,
                        SweepDirection = SweepDirection.Clockwise,
                        RotationAngle = 0.0
                    },
                    new LineSegment
                    {
                        Point = EndInnerPoint
                    },
                    new ArcSegment
                    {
                        Point = StartInnerPoint,
                        Size = innerArcSize,
                        IsLargeArc = Big,
                        SweepDirection = SweepDirection.Counterclockwise,
                        RotationAngle = 0.0
                    }
                }
            };

            return new Path
            {
                Fill = Fill,
                Stroke = Stroke,
                StrokeThickness = (WedgeAngle > 0.0 ? 1 : 0),
                Data = new PathGeometry
                {
                    Figures = new PathFigureCollection
                    {
                        pathFigure
                    }
                }
            };
        }

        /// <summary>
        /// Converts a polar angle in degrees to an offset from the centre. Subtracting 90 puts 0
        /// degrees at the top, because screen Y grows downward. With radius 46, angle 0 gives (0,
        /// -46) and angle 90 gives (46, 0).
        /// </summary>
        private Point CartesianCoordinate(double Angle, double Radius)
        {
            // convert to radians
            double AngleRad = (Math.PI / 180.0) * (Angle - 90);
            double X = Radius * Math.Cos(AngleRad);
            double Y = Radius * Math.Sin(AngleRad);
            Math.Round(X, 1);
            Math.Round(Y, 1);
            return new Point(X, Y);
        }

        private static Point Offset(Point Offset, double X, double Y)
        {
            return new Point(Offset.X + X, Offset.Y + Y);
        }

        /// <summary>
        /// Resolves a named element only when a template is set; a null Template or any exception
        /// from FindName yields null.
        /// </summary>
        private object FindElement(string Name)
        {
            try
            {
                if (Template != null)
                    return FindName(Name);
            }
            catch
            {
            }
            return null;
        }

        #endregion
    }
}
