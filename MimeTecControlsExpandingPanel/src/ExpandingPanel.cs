/*
 * Expands and collapses a radio-button-based WPF panel by animating its own Height while rotating
 * an arrow polygon from the template, driven by the checked state. OnApplyTemplate finds the
 * template parts, hooks focus on the content and brings the panel to its current state. OnChecked
 * and OnUnchecked then start the opening or closing storyboard through AnimatePanel. Since the
 * control is a RadioButton, checking one panel unchecks the others in its group, which collapses
 * them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MimeTec.Controls.ExpandingPanel
{
    /// <summary>
    /// Both parts are looked up by these names in OnApplyTemplate; without ArrowPolygon no
    /// animation ever runs, because AnimatePanel returns while the arrow is null.
    /// </summary>
    [TemplatePart(Name = "ControlContent", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "ArrowPolygon", Type = typeof(Polygon))]
    public class ExpandingPanel : RadioButton
    {
        #region DEPENDENCY PROPERTIES

        private const string AmplitudePropName = "Amplitude";
        private const string DurationPropName = "Duration";
        private const string ImageHeightPropName = "ImageHeight";
        private const string ImageWidthPropName = "ImageWidth";
        private const string ImageSourcePropName = "ImageSource";


        /// <summary>
        /// Shared by the height and the arrow animations, so both finish together; the default is
        /// 0.3 seconds.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(DurationPropName, typeof(Duration),
            typeof(ExpandingPanel), new PropertyMetadata(new Duration(TimeSpan.FromSeconds(0.3))));

        public Duration Duration
        {
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Height reached when open and the starting point of the closing animation; the default is
        /// 300.
        /// </summary>
        public static readonly DependencyProperty ExpandedHeightProperty = DependencyProperty.Register("ExpandedHeight", typeof(double),
            typeof(ExpandingPanel), new PropertyMetadata(300.0));

        public double ExpandedHeight
        {
            get { return (double)GetValue(ExpandedHeightProperty); }
            set { SetValue(ExpandedHeightProperty, value); }
        }

        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register("HeaderText", typeof(string),
            typeof(ExpandingPanel), new PropertyMetadata(string.Empty));

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }


        #endregion

        #region PROPERTY CHANGE

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var changed = PropertyChanged;
            if (!(changed is null)) changed(this, e);
        }

        #endregion

        #region MEMBERS

        private Polygon _ArrowShape;
        private ContentPresenter _Content;
        /// <summary>
        /// Rewritten on every AnimatePanel call, so it is true only while the latest call was
        /// skipped for visibility.
        /// </summary>
        private bool _SkippedWhileHidden;
        private bool HasInitialized { get; set; }

        #endregion

         static ExpandingPanel()
        {

            // Makes WPF look up a theme style keyed to ExpandingPanel instead of the RadioButton
            // style, which is where the template parts come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandingPanel), new FrameworkPropertyMetadata(typeof(ExpandingPanel)));
        }


        #region METHODS


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _Content = (ContentPresenter)FindElement("ControlContent");
            _ArrowShape = (Polygon)FindElement("ArrowPolygon");

            if (!(_Content is null))
                _Content.GotFocus += OnContentGotFocus;

            // Brings the panel to its current state once the template parts exist. The
            // indeterminate (null) state shows closed.
            AnimatePanel(IsChecked == true);

        }

        private void OnContentGotFocus(object sender, RoutedEventArgs e)
        {

            // Only a false state is switched to true: for null, HasValue is false and the
            // indeterminate state is kept, and for true nothing changes.
            if (!IsChecked.GetValueOrDefault() && IsChecked.HasValue)
                IsChecked = true;
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            AnimatePanel(true);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            AnimatePanel(false);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Repeats a call that AnimatePanel skipped while the panel was hidden.
            if (e.Property == VisibilityProperty && _SkippedWhileHidden)
                AnimatePanel(IsChecked == true);
        }

        private void AnimatePanel(bool State)
        {
            // Skipped while hidden or before the template is applied. OnPropertyChanged or
            // OnApplyTemplate repeats the call later.
            _SkippedWhileHidden = Visibility != Visibility.Visible;
            if (_SkippedWhileHidden || _ArrowShape is null) return;
            if (State)
            {
                _ArrowShape.BeginAnimation(RotateTransform.AngleProperty, null);
                BeginAnimation(HeightProperty, null);
                // From is given explicitly, so opening always starts at MinHeight; with MinHeight
                // 30 the height runs 30 to 300 over 0.3 s, and HoldEnd keeps 300 afterwards.
                var HeightAnim = new DoubleAnimation(MinHeight, ExpandedHeight, Duration, FillBehavior.HoldEnd);
                var AngleAnim = new DoubleAnimation(0, 90, Duration);
                var Story = new Storyboard();

                Storyboard.SetTarget(AngleAnim, _ArrowShape);
                // Resolves only if the template gives the arrow a RotateTransform as its
                // RenderTransform; the angle holds at 90 under the default fill behavior.
                Storyboard.SetTargetProperty(AngleAnim, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)"));
                Story.Children.Add(AngleAnim);
                Storyboard.SetTarget(HeightAnim, this);
                Storyboard.SetTargetProperty(HeightAnim, new PropertyPath(HeightProperty));
                Story.Children.Add(HeightAnim);
                // The targets are set as objects, so the storyboard needs no named elements and
                // this control serves as its containing object.
                Story.Begin(this);
                return;
            }

            // Mirrors the opening path from ExpandedHeight back to MinHeight; with MinHeight left
            // at its default of 0 the panel closes to zero height.
            var CloseHeightAnim = new DoubleAnimation(ExpandedHeight, MinHeight, Duration, FillBehavior.HoldEnd);
            var CloseAngleAnim = new DoubleAnimation(90, 0, Duration);
            var CloseStory = new Storyboard();

            Storyboard.SetTarget(CloseAngleAnim, _ArrowShape);
            Storyboard.SetTargetProperty(CloseAngleAnim, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)"));
            CloseStory.Children.Add(CloseAngleAnim);
            Storyboard.SetTarget(CloseHeightAnim, this);
            Storyboard.SetTargetProperty(CloseHeightAnim, new PropertyPath(HeightProperty));
            CloseStory.Children.Add(CloseHeightAnim);
            CloseStory.Begin(this);

        }

        /// <summary>
        /// Returns null when no template is set, when the name is absent, or when FindName throws;
        /// the caller then casts the result to the part type.
        /// </summary>
        private object FindElement(string Name)
        {
            try
            {
                if (!(Template is null))
                    return Template.FindName(Name, this);
            }
            catch { }

            return null;
        }

        #endregion

    }
}
