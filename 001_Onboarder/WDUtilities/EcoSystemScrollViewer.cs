using System.Windows.Controls;

namespace WDUtilities
{
    /// <summary>
    /// The scroll viewer that holds the list of devices found on the network.
    /// </summary>
    public class EcoSystemScrollViewer : ScrollViewer
    {
        public EcoSystemScrollViewer()
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }
    }
}
