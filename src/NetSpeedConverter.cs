/*
 * Formats a byte count as text in binary units, dividing by 1024 up to three times and picking a
 * resource format string for each scale.
 */
using System;
using System.Globalization;

namespace JallaLio
{
    public class NetSpeedConverter : BaseValueConverter<NetSpeedConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a boxed ulong, including null or a boxed int, is shown as 0.
            return FormatUSize(value as ulong? ?? 0);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public static string FormatUSize(ulong bytes)
        {
            double size = bytes;
            if (bytes < 1024)
            {
                return string.Format(StringResources.GetString(418), bytes);
            }
            size /= 1024.0;
            if (size < 1024.0)
            {
                return string.Format(StringResources.GetString(436), size);
            }
            // Example: 1,572,864 bytes is 1536 at this point, so it is divided again to 1.5 and
            // formatted with string 468; sizes reaching the last step stay in that unit however
            // large they are.
            size /= 1024.0;
            if (size < 1024.0)
            {
                return string.Format(StringResources.GetString(468), size);
            }
            size /= 1024.0;
            return string.Format(StringResources.GetString(500), size);
        }
    }
}
