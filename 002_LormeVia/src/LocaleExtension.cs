using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Data;
using System.Xml;

namespace LormeVia
{
	/// <summary>
	/// Implements a localization markup extension.
	/// </summary>
	/// <remarks>
	/// The characters '{' and '}' are special characters in the markup syntax.
	/// To escape describes how to escape these characters.
    /// This extension is one way to add locale to your product.
	/// </remarks>
	/// <example>
	/// Specifying a TUID.  The value of the key to match in the locale 
    /// system XXX_locale.tmx where XXX is the string param name. 
    /// If the locale doesn't exist, it will return the tuid as the string.
    /// When you pass an explicit widget to the binding its faster then 
    /// using a data stream do to the need of traversing down the xpath.
    /// When you use a data provider, it will use the xpath and attempt to
    /// match it with the Guid.  This will in turn return the first tuid's
    /// found of that type.
	/// <code>
    /// xamlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"
    /// xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml"
    /// xmlns:locale="clr-namespace:LormeVia;assembly=LormeVia"
    /// 
	/// <!-- simple way -->
    ///       <TextBlock Text="{locale:Locale 2DE41C7884F43349B94C8192EE149888}" />
    /// 
    /// <!-- using a widget -->
    /// <StackPanel>
    ///    <TextBlock x:Name="TextBlockSource" Text="{locale:Locale 2DE41C7884F43349B94C8192EE149888}" />
    ///    <TextBlock Text="{Binding Text, ElementName=TextBlockSource, Converter={locale:Locale}, ConverterParameter=2DE41C7884F43349B94C8192EE149888}"/>
    ///    <TextBlock Text="{Binding Text, ElementName=TextBlockSource, Converter={locale:Locale}, ConverterParameter='2DE41C7884F43349B94C8192EE149888, CBE68575B4F9407D8FDC81EB1C5579F3'}"/>
    /// </StackPanel>
    /// 
    /// <!-- using an xpath and data provider in .NET 4 -->
    /// 
    /// <Window.Resources>
    ///    <XmlDataProvider x:Key="LocalInfoProvider" Source="pack://application:,,,/Resources/MenuDictionary.tmx" XPath="Dictionary/Menus/MenuItems/MenuItem" d:IsDataSource="True" />
    /// </Window.Resources>
    /// <ListView DataContext="{Binding Source={StaticResource LocalInfoProvider}}" ItemsSource="{Binding}">
    ///    <ListView.View>
    ///        <GridView>
    ///            <GridViewColumn Header="{Binding Text.Text, Converter={locale:Locale}}" DisplayMemberBinding="{Binding XPath=Option/Name}" />
    ///            <GridViewColumn Header="{Binding Text.Text, Converter={locale:Locale}, ConverterParameter={Binding XPath=Option/Value}}" DisplayMemberBinding="{Binding XPath=Option/Value}" />
    ///        </GridView>
    ///    </ListView.View>
    /// </ListView>
    /// 
	/// </code>
	/// </example>
	[MarkupExtensionReturnType(typeof(string))]
	public class LocaleExtension : MarkupExtension
	{
		///  <summary>
		/// The key used to find the translated text in the locale file.
		/// </summary>
        public string tuid { get; set; }
        /// <summary>
        /// This property allows you to specify the binding for the tuid.
        /// </summary>
        public Binding Binding { get; set; }

        /// <summary>
        /// The default constructor of LocaleExtension.
        /// </summary>
        public LocaleExtension()
            : base()
        {
            // An empty key is looked up and, if it is not found, comes back unchanged as the empty
            // string.
            tuid = string.Empty;
        }

        /// <summary>
        /// The constructor of LocaleExtension.
        /// </summary>
        /// <param name="id">
        /// tuid key to match up to the xml file 
        /// </param>
        public LocaleExtension(string id)
            : base()
        {
            tuid = id;
        }

        /// <summary>
        /// The constructor of LocaleExtension.
        /// </summary>
        /// <param name="b">Binding to a XmlDataProvider that was found in a Resource of a Window</param>
        public LocaleExtension(Binding b)
            : base()
        {
            this.Binding = b;
            // The XPath of the binding serves as the key until ProvideValue resolves it to the
            // text of the matching node.
            this.tuid = this.Binding.XPath;
        }

		/// <summary>
		/// Returns a localized value from the current locale file.
		/// </summary>
        /// <param name="serviceProvider">A service provider for this extension.</param>
        /// <returns>A the key value else the key</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Reads the default value of the property's metadata, which the designer changes for
            // the whole process, not any one element.
            bool isInDesignMode = (bool)DesignerProperties.IsInDesignModeProperty.
                GetMetadata(typeof(DependencyObject)).DefaultValue;
            if (isInDesignMode)
            {
                if (!string.IsNullOrEmpty(this.tuid))
                {
                    // In the designer the raw key is shown, so the layout works without a
                    // translation file.
                    return this.tuid;
                }
                else
                {
                    return "{missing tuid}";
                }
            }
            if (this.Binding != null)
            {
                // Assumes the target is a FrameworkElement and that the service is present; a
                // different target makes element null here.
                IProvideValueTarget provider = (IProvideValueTarget)
                    serviceProvider.GetService(typeof(IProvideValueTarget));
                FrameworkElement element
                    = provider.TargetObject as FrameworkElement;
                // Only a DataContext that is itself an XmlDataProvider is searched; any other
                // DataContext keeps the XPath as the key.
                XmlDataProvider provider2 = element.DataContext as XmlDataProvider;
                if (!string.IsNullOrWhiteSpace(this.Binding.XPath) && provider2 != null && provider2.Document != null)
                {
                    // The XPath is evaluated relative to the first child of the document, not the
                    // document root.
                    XmlNode foundNode = provider2.Document.FirstChild.SelectSingleNode(Binding.XPath);
                    if (foundNode != null)
                    {
                        // The resolved key replaces tuid, so a later call on this same instance
                        // looks up that key.
                        this.tuid = foundNode.InnerText;
                    }
                }
            }
            // When no translation exists the key itself comes back, so missing entries show up as
            // raw ids in the interface.
            return LocaleMgr.Instance.LookupString(this.tuid);
        }
	}
}
