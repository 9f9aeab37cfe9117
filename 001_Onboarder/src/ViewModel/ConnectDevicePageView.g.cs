namespace Onboarder.ViewModel {
    
    
    /// <summary>
    /// ConnectDevicePageView
    /// </summary>
    public partial class ConnectDevicePageView : System.Windows.Controls.UserControl {
        
        public ConnectDevicePageView() {
            InitializeComponent();
        }
    }
}
