// Stand-in for the Extended WPF Toolkit's ColorPicker (the toolkit is not served here): a combo box
// of the named colours whose pick sets SelectedColor, mapped to the toolkit's XAML namespace.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A ComboBox here, unlike the toolkit's ColorPicker, which is a Control with its own drop-down
    /// palette; of its properties only SelectedColor is given.
    /// </summary>
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorPicker()
        {
            foreach (PropertyInfo p in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
                Items.Add(Swatch((Color)p.GetValue(null), p.Name));
        }

        private static ComboBoxItem Swatch(Color color, string name)
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Rectangle { Width = 16, Height = 12, Margin = new Thickness(0, 0, 4, 0), Fill = new SolidColorBrush(color), Stroke = Brushes.Gray });
            panel.Children.Add(new TextBlock { Text = name });
            return new ComboBoxItem { Content = panel, Tag = color };
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem is ComboBoxItem item)
                SelectedColor = (Color)item.Tag;
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            if (!(e.NewValue is Color color))
            {
                picker.SelectedItem = null;
                return;
            }
            ComboBoxItem item = picker.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (Color)i.Tag == color);
            if (item == null)
            {
                item = Swatch(color, color.ToString());
                picker.Items.Add(item);
            }
            picker.SelectedItem = item;
        }
    }
}
