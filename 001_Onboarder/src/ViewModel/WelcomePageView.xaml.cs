using System.Windows;
using System.Windows.Controls;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>

    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView()
        {
            InitializeComponent();
        }

        // When the user clicks on the Get Started button...
        private void OnGetStartedButton_Clicked(object sender, RoutedEventArgs e)
        {
            Get_WelcomePage().OnGetStartedButton_Clicked();
        }

        // Helper to get the view model...
        private WelcomePage Get_WelcomePage()
        {
            // Throws when DataContext is not a WelcomePage. The Get Started handler does not catch
            // it.
            WelcomePage result = (this.DataContext as WelcomePage);
            if (result == null)
            {
                throw new System.NullReferenceException();
            }
            return result;
        }
    }
}
