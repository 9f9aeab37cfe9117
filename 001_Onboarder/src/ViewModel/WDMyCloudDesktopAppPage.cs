/*
 * Onboarding page that offers a desktop app download. Its progress area shows only a plain
 * localized title, and its Next button is always enabled and labelled with a localized yes. A No
 * Thanks button is also shown. Next creates a FileDownloader in App.SharedData and starts
 * downloading from the WDMyCloudAppDownloadUrl app setting into App.AppFolderPath. No Thanks
 * cancels that shared downloader and clears it.
 */
using System.Security.Cryptography;
using WDNetAnalyzer;
using WDDeviceDiscovery;
using WDOrionAPI;
using Onboarder;
using WDLog;

namespace Onboarder.ViewModel
{
    public class WDMyCloudDesktopAppPage : PageViewBase
    {
        // control how to appear
        internal override bool ProgressAreaBackgroundPlain
        {
            get { return true; }
        }
        // only title text
        internal override bool IsProgressAreaIconsAndTextShown
        { 
            get { return false; }
        }
        internal override string ProgressArea_Title
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("WD_MY_CLOUD_DESKTOP_APP_inf", ""); }
        }
        internal override bool IsProgressAreaTitleShown
        {
            get { return true; }
        }
        // define our button
        internal override bool IsNextButtonEnabled()
        {
            return true;
        }
        internal override string NextButtonText()
        {
            return LormeVia.LocaleMgr.Instance.LookupString("YES_btn", "");
        }
        internal override bool OnNextButtonClicked()
        {
            // start download
            if (App.SharedData.WDMyCloudDownloader == null)
            {
                // The null check keeps repeated Next clicks from starting a second download.
                // Keeping the downloader in shared data lets other code reach it after this page.
                App.SharedData.WDMyCloudDownloader = new FileDownloader();
                string downloadUrl = System.Configuration.ConfigurationManager.AppSettings["WDMyCloudAppDownloadUrl"];
                App.SharedData.WDMyCloudDownloader.StartDownload(downloadUrl, App.AppFolderPath);
            }
            return true;
        }
        internal override bool IsNoThanksButtonShown()
        {
            return true;
        }
        internal override void OnNoThanksButtonClicked()
        {
            // stop download
            if (App.SharedData.WDMyCloudDownloader != null)
            {
                App.SharedData.WDMyCloudDownloader.Cancel();
                // Clearing the reference lets a later Next click create and start a fresh
                // downloader.
                App.SharedData.WDMyCloudDownloader = null;
            }
        }
    }
}
