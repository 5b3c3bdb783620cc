/*
 * Base for value converters that XAML can use directly as markup extensions. ProvideValue returns
 * one lazily created T rather than the extension instance itself, and that T is held in a static
 * field that is separate for each closed generic type.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace JallaLio
{
    public abstract class BaseValueConverter<T> : MarkupExtension, IValueConverter where T : class, new()
    {
        private static T Converter;

        public abstract object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        public abstract object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Converter == null)
            {
                Converter = new T();
            }
            return Converter;
        }
    }
}
