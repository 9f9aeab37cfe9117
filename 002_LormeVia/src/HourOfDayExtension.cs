/*
 * Formats an hour, or an hour and minute, as a short-time string using the "t" pattern in the
 * culture named by LocaleMgr. It works both as the value of a XAML markup extension and through a
 * static helper. The time is placed on today's date only so there is a DateTime to format, and the
 * date part is not shown. Values the DateTime constructor rejects fall back to the bare hour
 * number.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace LormeVia
{
    [MarkupExtensionReturnType(typeof(string))]
    public class HourOfDayExtension : MarkupExtension
    {
        public int Hour { get; set; }
        public int Minute { get; set; }

        public HourOfDayExtension()
            : base()
        {
            Minute = 0;
            // Without arguments the extension shows 9:00.
            Hour = 9;
        }

        public HourOfDayExtension(int hour)
            : base()
        {
            Minute = 0;
            Hour = hour;
        }

        public HourOfDayExtension(int hour, int minute)
            : base()
        {
            Minute = minute;
            Hour = hour;
        }

        public static string FormattedValue(int value)
        {
            try
            {
                CultureInfo culture = new CultureInfo(LocaleMgr.Instance.CultureName, false);
                DateTimeFormatInfo dtFmt = culture.DateTimeFormat;
                DateTime now = DateTime.Now;
                // An hour outside 0–23 makes this constructor throw, so 24 returns "24" instead of
                // a time. With en-US, 13 gives "1:00 PM".
                DateTime dt = new DateTime(now.Year, now.Month, now.Day, value, 0, 0);
                return dt.ToString("t", dtFmt);
            }
            catch { return value.ToString(); }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string strToBind;
            bool isInDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());
            if (isInDesignMode)
            {
                strToBind = Hour.ToString();
            }
            try
            {
                CultureInfo culture = new CultureInfo(LocaleMgr.Instance.CultureName, false);

                DateTimeFormatInfo dtFmt = culture.DateTimeFormat;
                DateTime now = DateTime.Now;
                // A minute outside 0–59 also throws and lands in the catch, which returns only the
                // hour. For example, Hour 9 with Minute 75 gives "9".
                DateTime dt = new DateTime(now.Year, now.Month, now.Day, this.Hour, this.Minute, 0);
                return dt.ToString("t", dtFmt);
            }
            catch { return Hour.ToString(); }
        }
    }
}
