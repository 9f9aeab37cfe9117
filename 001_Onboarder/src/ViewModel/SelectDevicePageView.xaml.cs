using System;
using System.Windows;
using System.Windows.Controls;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// Interaction logic for SelectDevicePageView.xaml
    /// </summary>
    public partial class SelectDevicePageView : UserControl
    {
        public SelectDevicePageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exceptions from selection, including a DataContext that is not a SelectDevicePage, are
        /// dropped here. The Checked event never propagates them.
        /// </summary>
        private void OnDeviceSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                Get_SelectDevicePage().HandleDeviceSelected(sender, e);
            }
            catch (Exception)
            {
            }
        }

        // When the user clicks the troubleshooting advice link...
        private void OnTroubleshootURL_Clicked(object sender, RoutedEventArgs e)
        {
            Get_SelectDevicePage().OnTroubleshootURL_Clicked();
        }

        // When the user clicks the online support link...
        private void OnSupportURL_Clicked(object sender, RoutedEventArgs e)
        {
            Get_SelectDevicePage().OnSupportURL_Clicked();
        }

        // When the user clicks the rescan button...
        private void OnRescanButton_Clicked(object sender, RoutedEventArgs e)
        {
            Get_SelectDevicePage().OnRescanButton_Clicked();
        }

        // Helper to get the view model...
        private SelectDevicePage Get_SelectDevicePage()
        {
            // Throws when DataContext is not a SelectDevicePage. Only OnDeviceSelected catches
            // this; the other handlers let it propagate.
            SelectDevicePage result = (this.DataContext as SelectDevicePage);
            if (result == null)
            {
                throw new System.NullReferenceException();
            }
            return result;
        }
    }
}
