/*
 * Supplies, as a XAML markup extension value, the array of cultures that LocaleMgr reads from its
 * loaded translation file.
 */
using System.Globalization;
using System.Windows.Markup;

namespace LormeVia
{
    public class LocaleCulturesExtension : MarkupExtension
    {
        public LocaleCulturesExtension()
            : base()
        {
        }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            CultureInfo[] cultures = LocaleMgr.Instance.GetCultures();
            return cultures;
        }
    }
}
