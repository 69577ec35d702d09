/*
 * A templated range slider whose two inner Slider parts move LowerValue and UpperValue within
 * Minimum and Maximum. After loading, each thumb change validates both values, keeps UpperValue at
 * or above LowerValue, and recomputes the pixel margin of the selected band between the thumbs. A
 * separate RangeMin/RangeMax band is turned into RangeWidth and RangeMarginValue on load. All
 * pixel values come from ActualWidth at the time of computation.
 */
using System.Windows;
using System.Windows.Controls;
using Dial.PlugIns.Standard.Offline.Abstractions;
using Dial.PlugIns.Standard.Offline.Services;
using Control = System.Windows.Controls.Control;

namespace Dial.PlugIns.Standard.Offline.Controls;

public class DoubleSlider : Control
{
    private ICompareService _compareService;

    #region Construct

    static DoubleSlider()
    {
        // Makes the control look up its default style by its own type, so the template searched
        // for LowerSlider and UpperSlider comes from that style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleSlider), new FrameworkPropertyMetadata(typeof(DoubleSlider)));
    }

    public DoubleSlider()
    {
        _compareService = new CompareService();
        Loaded += Slider_Loaded;
    }

    private void Slider_Loaded(object sender, RoutedEventArgs e)
    {
        // ApplyTemplate makes sure the template parts exist before FindName looks for them; a
        // missing part just leaves that thumb without a handler.
        ApplyTemplate();
        var template = Template;
        if (template.FindName("LowerSlider", this) is Slider lowerSlider)
        {
            lowerSlider.ValueChanged += LowerSlider_ValueChanged;
        }
        if (template.FindName("UpperSlider", this) is Slider upperSlider)
        {
            upperSlider.ValueChanged += UpperSlider_ValueChanged;
        }

        SetSelectedRangeMargin();
        SetRangeValues();
        SetRangeMargin();
    }

    private void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // Changes raised before the control is loaded are ignored, so validation and geometry wait
        // for Slider_Loaded.
        if (IsLoaded)
        {
            ValueValidation();
            // Pushes UpperValue up when the lower thumb passes it, keeping LowerValue at or below
            // UpperValue.
            UpperValue = Math.Max(UpperValue, LowerValue);
            SetRangeMargin();
        }
    }

    private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (IsLoaded)
        {
            ValueValidation();
            LowerValue = Math.Min(UpperValue, LowerValue);
            SetRangeMargin();
        }
    }

    private void SetRangeMargin()
    {
        // Example: ActualWidth 220, Minimum 0, Maximum 100 gives diff 2. LowerValue 25 and
        // UpperValue 75 then give SelectedRangeWidth 140 - 40 = 100, left 40 and right 200 - 150 -
        // 10 = 40.
        SelectedRangeWidth = SelectedRangeMax - SelectedRangeMin;
        // When Maximum equals Minimum, diff is infinite or NaN, and so are the resulting margins.
        var diff = (ActualWidth - 20) / (Maximum - Minimum);
        var right = ActualWidth - 20 - diff * (UpperValue - Minimum) - 10;
        var left = diff * (LowerValue - Minimum) - 10;
        SelectedRangeMarginValue = new Thickness(left, 0, right, 0);
    }

    #endregion

    #region Functions

    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(DoubleSlider));
    public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(DoubleSlider));
    public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(DoubleSlider));
    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(DoubleSlider));

    public double Minimum
    {
        get => (double)GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    public double LowerValue
    {
        get => (double)GetValue(LowerValueProperty);
        set => SetValue(LowerValueProperty, value);
    }

    public double UpperValue
    {
        get => (double)GetValue(UpperValueProperty);
        set => SetValue(UpperValueProperty, value);
    }

    public double Maximum
    {
        get => (double)GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    public static readonly DependencyProperty RangeMinProperty = DependencyProperty.Register("RangeMin", typeof(double), typeof(DoubleSlider));
    public static readonly DependencyProperty RangeMaxProperty = DependencyProperty.Register("RangeMax", typeof(double), typeof(DoubleSlider));
    public static readonly DependencyProperty RangeMarginProperty = DependencyProperty.Register("RangeMarginValue", typeof(Thickness), typeof(DoubleSlider));
    public static readonly DependencyProperty RangeWidthProperty = DependencyProperty.Register("RangeWidth", typeof(double), typeof(DoubleSlider), new UIPropertyMetadata(0.0));
    public static readonly DependencyProperty SelectedRangeMarginProperty = DependencyProperty.Register("SelectedRangeMarginValue", typeof(Thickness), typeof(DoubleSlider));
    public static readonly DependencyProperty SelectedRangeWidthProperty = DependencyProperty.Register("SelectedRangeWidth", typeof(double), typeof(DoubleSlider), new UIPropertyMetadata(0.0));

    public double RangeMin
    {
        get => (double)GetValue(RangeMinProperty);
        set => SetValue(RangeMinProperty, value);
    }
    public double RangeMax
    {
        get => (double)GetValue(RangeMaxProperty);
        set => SetValue(RangeMaxProperty, value);
    }
    public Thickness RangeMarginValue
    {
        get => (Thickness)GetValue(RangeMarginProperty);
        set => SetValue(RangeMarginProperty, value);
    }
    public double RangeWidth
    {
        get => (double)GetValue(RangeWidthProperty);

        set => SetValue(RangeWidthProperty, value);
    }
    /// <summary>
    /// The lower thumb's value mapped to pixels on the same scale SetRangeMargin uses: usable width
    /// ActualWidth - 20, shifted by -10.
    /// </summary>
    public double SelectedRangeMin => (ActualWidth - 20) / (Maximum - Minimum) * (LowerValue - Minimum) - 10;

    public double SelectedRangeMax => (ActualWidth - 20) / (Maximum - Minimum) * (UpperValue - Minimum) - 10;

    public Thickness SelectedRangeMarginValue
    {
        get => (Thickness)GetValue(SelectedRangeMarginProperty);
        set => SetValue(SelectedRangeMarginProperty, value);
    }
    public double SelectedRangeWidth
    {
        get => (double)GetValue(SelectedRangeWidthProperty);
        set => SetValue(SelectedRangeWidthProperty, value);
    }

    private void ValidateRangeValues()
    {
        // A RangeMax or RangeMin that _compareService reports as zero counts as unset and takes
        // the full bound, then both are clamped into Minimum..Maximum. For example, Minimum 10,
        // Maximum 50, RangeMin 0, RangeMax 80 end as 10 and 50.
        RangeMax = _compareService.IsNotZero(RangeMax) ? RangeMax : Maximum;
        RangeMin = _compareService.IsNotZero(RangeMin) ? RangeMin : Minimum;

        RangeMin = RangeMin < Minimum ? Minimum : RangeMin;
        RangeMin = RangeMin > Maximum ? Maximum : RangeMin;
        RangeMax = RangeMax < Minimum ? Minimum : RangeMax;
        RangeMax = RangeMax > Maximum ? Maximum : RangeMax;
    }
    private void ValueValidation()
    {
        // The same rule applies to the thumbs: a zero UpperValue becomes Maximum and a zero
        // LowerValue becomes Minimum, so zero survives only when that bound is itself zero.
        UpperValue = _compareService.IsNotZero(UpperValue) ? UpperValue : Maximum;
        LowerValue = _compareService.IsNotZero(LowerValue) ? LowerValue : Minimum;

        LowerValue = LowerValue < Minimum ? Minimum : LowerValue;
        LowerValue = LowerValue > Maximum ? Maximum : LowerValue;
        UpperValue = UpperValue < Minimum ? Minimum : UpperValue;
        UpperValue = UpperValue > Maximum ? Maximum : UpperValue;
    }
    private void SetSelectedRangeMargin()
    {
        // Same arithmetic as SetRangeMargin but without updating SelectedRangeWidth; it runs once
        // on load before any thumb moves.
        var diff = (ActualWidth - 20) / (Maximum - Minimum);
        var right = ActualWidth - 20 - diff * (UpperValue - Minimum) - 10;
        var left = diff * (LowerValue - Minimum) - 10;

        SelectedRangeMarginValue = new Thickness(left, 0, right, 0);
    }
    private void SetRangeValues()
    {
        ValidateRangeValues();
        // Unlike the selected band, this one spans the full ActualWidth with no inset. ActualWidth
        // 200, Minimum 0, Maximum 100, RangeMin 20, RangeMax 60 give diff 2, RangeWidth 80, left
        // 40 and right 200 - 120 = 80.
        var diff = ActualWidth / (Maximum - Minimum);
        RangeWidth = (RangeMax - RangeMin) * diff;
        var right = ActualWidth - diff * (RangeMax - Minimum);
        var left = diff * (RangeMin - Minimum);

        RangeMarginValue = new Thickness(left, 0, right, 0);
    }
    #endregion
}
