/*
 * Code-behind for the license view. When the view loads, it reads the RTF file named by
 * App.EULAFileAsRTF into the EULAViewer rich text box. It also hands hyperlink clicks inside that
 * text to App.LaunchProcess. Load errors are logged and leave the viewer without the text, while
 * errors from link handling are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WDLog;

namespace Onboarder.ViewModel
{
	/// <summary>
	/// Interaction logic for EULAPageView.xaml
	/// </summary>
	public partial class EULAPageView : System.Windows.Controls.UserControl
	{
        public EULAPageView()
        {
            InitializeComponent();

            // The handler sits on the viewer, so RequestNavigate events bubbling up from any
            // hyperlink in the loaded document reach it.
            EULAViewer.AddHandler(Hyperlink.RequestNavigateEvent, new RoutedEventHandler(HandleRequestNavigate));
        }

        public void OnLoaded(object sender, EventArgs e)
        {
            try
            {
                string fileAsRTF = App.EULAFileAsRTF;
                // With FileMode.Open, a missing file throws; the catch below logs that.
                using (System.IO.FileStream fs = new System.IO.FileStream(fileAsRTF, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    if (fs == null)
                    {
                        App.Logger.LogError("EULAPageView::OnLoaded", "Failed to open EULA file as stream: " + fileAsRTF);
                        return;
                    }

                    RichTextBox rtf = this.EULAViewer;
                    // The RTF content replaces the current selection range of the viewer.
                    rtf.Selection.Load(fs, System.Windows.DataFormats.Rtf);
                }
            }
            catch (Exception exc)
            {
                App.Logger.LogError("EULAPageView::OnLoaded", "Threw exception trying to load EULA file.", exc);
            }
        }

        public void HandleRequestNavigate(object sender, RoutedEventArgs args)
        {
            try
            {
                Hyperlink link = args.Source as Hyperlink;
                if (link != null)
                {
                    App.LaunchProcess(link.NavigateUri.ToString());
                    // Marking the event handled stops it from bubbling further once the URI has
                    // been passed on.
                    args.Handled = true;
                }
            }
            catch { }
        }

        private EULAPage Get_EULAPage()
        {
            EULAPage page = this.DataContext as EULAPage;
            if (page == null)
            {
                // This is thrown when DataContext is unset or holds a type other than EULAPage.
                throw new NullReferenceException();
            }

            return page;
        }
    }
}
