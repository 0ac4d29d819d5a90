// Stand-in for Xamarin.Forms.PancakeView (a ContentView with rounded corners, border, shadow and
// gradient angle). A plain ContentView that keeps those settings; nothing is drawn from them.
// Border and Shadow are also markup extensions, as the XAML writes {pancakeView:Border ...}.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Border and Shadow are plain classes here, where the library's are bindable. Changing a value
    /// after one is set on a PancakeView raises no change on the view.
    /// </summary>
    public class Border
    {
        public Color Color { get; set; }
        public int Thickness { get; set; }
    }

    public class Shadow
    {
        public Color Color { get; set; }
        public float BlurRadius { get; set; }
        public Point Offset { get; set; }
        public float Opacity { get; set; }
    }

    [AcceptEmptyServiceProvider]
    public class BorderExtension : IMarkupExtension<Border>
    {
        public Color Color { get; set; }
        public int Thickness { get; set; }

        public Border ProvideValue(IServiceProvider serviceProvider) => new Border { Color = Color, Thickness = Thickness };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [AcceptEmptyServiceProvider]
    public class ShadowExtension : IMarkupExtension<Shadow>
    {
        public Color Color { get; set; }
        public float BlurRadius { get; set; }
        public Point Offset { get; set; }
        public float Opacity { get; set; } = 0.4f;

        public Shadow ProvideValue(IServiceProvider serviceProvider) => new Shadow { Color = Color, BlurRadius = BlurRadius, Offset = Offset, Opacity = Opacity };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));
        public static readonly BindableProperty BorderProperty = BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null);
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(Shadow), typeof(PancakeView), null);
        public static readonly BindableProperty OffsetAngleProperty = BindableProperty.Create(nameof(OffsetAngle), typeof(double), typeof(PancakeView), 0d);

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Border Border
        {
            get => (Border)GetValue(BorderProperty);
            set => SetValue(BorderProperty, value);
        }

        public Shadow Shadow
        {
            get => (Shadow)GetValue(ShadowProperty);
            set => SetValue(ShadowProperty, value);
        }

        public double OffsetAngle
        {
            get => (double)GetValue(OffsetAngleProperty);
            set => SetValue(OffsetAngleProperty, value);
        }
    }
}
