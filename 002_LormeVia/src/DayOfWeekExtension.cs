/*
 * Turns a DayOfWeek into its day name in the culture whose name the LocaleMgr singleton holds. It
 * does this both as the value of a XAML markup extension and through a static helper that code can
 * call. If the culture cannot be built, the enum's own name is used instead.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace LormeVia
{
    [MarkupExtensionReturnType(typeof(string))]
    public class DayOfWeekExtension : MarkupExtension
    {
        public DayOfWeek DOW { get; set; }

        public DayOfWeekExtension()
            : base()
        {
            // Monday is the value when XAML passes no positional argument.
            DOW = DayOfWeek.Monday;
        }

        public DayOfWeekExtension(DayOfWeek dow)
            : base()
        {
            DOW = dow;
        }

        public static string FormattedValue(DayOfWeek value)
        {
            try
            {
                // Passing false for useUserOverride takes the name from the culture's stock data,
                // not the user's regional settings. Any failure to build the culture lands in the
                // catch, which returns the English enum name, e.g. "Monday".
                CultureInfo culture = new CultureInfo(LocaleMgr.Instance.CultureName, false);
                DateTimeFormatInfo dtFmt = culture.DateTimeFormat;
                return dtFmt.GetDayName(value);
            }
            catch { return value.ToString(); }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string strToBind;
            bool isInDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());
            if (isInDesignMode)
            {
                strToBind = DOW.ToString();
            }
            try
            {
                CultureInfo culture = new CultureInfo(LocaleMgr.Instance.CultureName, false);

                DateTimeFormatInfo dtFmt = culture.DateTimeFormat;
                // This is the same lookup as FormattedValue, applied to DOW.
                return dtFmt.GetDayName(this.DOW);
            }
            catch { return DOW.ToString(); }
        }
    }
}
