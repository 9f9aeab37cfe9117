/*
 * Declares a WPF user control whose constructor only calls InitializeComponent. Implementing
 * IComponentConnector lets the XAML loader attach named elements and events. Warning 1591, for
 * undocumented public members, stays off until the file's closing restore.
 */
#pragma warning disable 1591

namespace Onboarder.ViewModel {
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// ConnectDevicePageView_MBL
    /// </summary>
    public partial class ConnectDevicePageView_MBL : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public ConnectDevicePageView_MBL() {
            // Call this first in the constructor, so the control's markup content exists before
            // any other code uses it.
            InitializeComponent();
        }
    }
}

#pragma warning restore 1591
