/*
 * Supplies the connect-device page's texts and animation flags by reading
 * App.SharedData.DeviceModel on every get, so the values follow whichever model is current; this
 * class keeps no state of its own.
 */
using System;

namespace Onboarder.ViewModel
{
    public class ConnectDevicePage : PageViewBase
    {
        public ConnectDevicePage() 
        {
        }

        /// <summary>
        /// The three paragraph properties return the model's wording unchanged, so the page text
        /// changes with the device.
        /// </summary>
        public string FirstParagraphText
        {
            get {return App.SharedData.DeviceModel.ConnectYourDevice; }
        }

        public string SecondParagraphText
        {
            get { return App.SharedData.DeviceModel.ConnectACAdapter; }

        }

        public string ThirdParagraphText
        {
            get { return App.SharedData.DeviceModel.LEDReady; }

        }

        /// <summary>
        /// Each animation flag passes one model check through unchanged; which flags are true at
        /// once depends only on the model.
        /// </summary>
        public Boolean Animation_MBL_Shown
        {
            get { return App.SharedData.DeviceModel.IsMyBookLive; }   
        }

        public Boolean Animation_MBLD_Shown
        {
            get { return App.SharedData.DeviceModel.IsMyBookLiveDuo; }
        }

        public Boolean Animation_MC_Shown
        {
            get { return App.SharedData.DeviceModel.IsMyCloud; }
        }

        public Boolean Animation_MCW_Shown
        {
            get { return App.SharedData.DeviceModel.IsMyCloudWiFi; }
        }

        public Boolean Animation_MCEX4_Shown
        {
            get { return App.SharedData.DeviceModel.IsMyCloudEX4; }
        }
    }
}
