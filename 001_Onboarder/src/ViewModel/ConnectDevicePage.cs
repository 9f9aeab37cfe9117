/*
 * Two view models for the device-connection wizard page: one for the MBL family and one for the MC
 * family. Each exposes the same three instruction paragraphs and one boolean per device model, all
 * read from App.SharedData.DeviceModel on every get. The view can use these flags to choose which
 * connection animation to show.
 */
using System.Windows;
using System.Windows.Controls;
using LormeVia;
using WDLog;
using WDUtilities;

namespace Onboarder.ViewModel
{
    public class ConnectDevicePage_MBL : PageViewBase
    {
        public ConnectDevicePage_MBL() : base() { }

        /// <summary>
        /// Nothing is cached, so the texts follow whichever DeviceModel SharedData holds when they
        /// are read.
        /// </summary>
        public string FirstParagraphText { get { return App.SharedData.DeviceModel.ConnectYourDevice; } }
        public string SecondParagraphText { get { return App.SharedData.DeviceModel.ConnectACAdapter; } }
        public string ThirdParagraphText { get { return App.SharedData.DeviceModel.LEDReady; } }

        public bool Animation_MBL_Shown { get { return App.SharedData.DeviceModel.IsMyBookLive; } }
        public bool Animation_MBLD_Shown { get { return App.SharedData.DeviceModel.IsMyBookLiveDuo; } }
    }
    public class ConnectDevicePage_MC : PageViewBase
    {
        public ConnectDevicePage_MC() : base() { }

        public string FirstParagraphText { get { return App.SharedData.DeviceModel.ConnectYourDevice; } }
        public string SecondParagraphText { get { return App.SharedData.DeviceModel.ConnectACAdapter; } }
        public string ThirdParagraphText { get { return App.SharedData.DeviceModel.LEDReady; } }

        /// <summary>
        /// Each flag is copied straight from one DeviceModel check, so which animations show
        /// depends only on those checks.
        /// </summary>
        public bool Animation_MC_Shown { get { return App.SharedData.DeviceModel.IsMyCloud; } }
        public bool Animation_MCEX2_Shown { get { return App.SharedData.DeviceModel.IsMyCloudEX2; } }
        public bool Animation_MCEX4_Shown { get { return App.SharedData.DeviceModel.IsMyCloudEX4; } }
        public bool Animation_MCM_Shown { get { return App.SharedData.DeviceModel.IsMyCloudMirror; } }
    }
}
