using System.Windows;
using System.Windows.Controls;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// Interaction logic for SetupCompletePageView.xaml
    /// </summary>
    public partial class SetupCompletePageView : UserControl
    {
        public SetupCompletePageView()
        {
            InitializeComponent();
        }

        // When the user clicks on the Upload Content link...
        private void OnUploadContent_Clicked(object sender, RoutedEventArgs e)
        {
            Get_SetupCompletePage().OnUploadContent_Clicked();
        }

        // When the user clicks on the Backup link...
        private void OnBackUp_Clicked(object sender, RoutedEventArgs e)
        {
            Get_SetupCompletePage().OnBackUpMyFiles_Clicked();
        }

        // When the user clicks on the Mobile Remote link...
        private void OnAccessMobile_Clicked(object sender, RoutedEventArgs e)
        {
            Get_SetupCompletePage().OnAccessMobile_Clicked();
        }

        // Helper to get the view model...
        private SetupCompletePage Get_SetupCompletePage()
        {
            // Throws when DataContext is not a SetupCompletePage. None of the link handlers catch
            // it, so a missing view model surfaces from the click.
            SetupCompletePage result = (this.DataContext as SetupCompletePage);
            if (result == null)
            {
                throw new System.NullReferenceException();
            }
            return result;
        }
    }
}
