/*
 * Drives a six-page setup wizard for data binding. The constructor builds the page list from the
 * device model and shows the first page. The button handlers then move CurrentPage back, forward
 * or straight to the final page, but only when the current page's own click handler allows it.
 * Most bound properties forward to the current page, so after each move the handlers raise
 * PropertyChanged for the button and progress-area properties to make the view read them again.
 * The progress area marks one of three steps active by comparing the current page with the stored
 * page references, and handler exceptions are logged rather than rethrown.
 */
namespace Onboarder.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Media;
    using Onboarder.DeviceModels;

    public class WizardViewModel : INotifyPropertyChanged
    {
        #region Data

        /// <summary>
        /// Label colors returned by the three ProgressArea_*LabelColor getters: the first for the
        /// active step, the second for inactive ones.
        /// </summary>
        Color _MochiBlue = Color.FromRgb(11, 141, 235);
        Color _MochiGray = Color.FromRgb(187, 187, 187);

        /// <summary>
        /// Written only through the CurrentPage setter, so the deactivation, activation and
        /// notification steps always run together.
        /// </summary>
        PageViewBase _currentPage;
        /// <summary>
        /// Kept so Skip can jump to _SetupCompletePage and the progress-area getters can tell the
        /// active step by reference equality with _currentPage.
        /// </summary>
        PageViewBase _WelcomePage;
        PageViewBase _EULAPage;
        PageViewBase _ConnectDevicePage;
        PageViewBase _SelectDevicePage;
        PageViewBase _RegistrationPage;
        PageViewBase _SetupCompletePage;
        /// <summary>
        /// The same pages in wizard order; CurrentPageIndex is a position in this list, and the
        /// Back, Next and No Thanks handlers step through it by index.
        /// </summary>
        ReadOnlyCollection<PageViewBase> _pages;

        #endregion // Data

        #region Constructor

        /// <summary>
        /// deviceType only decides which connect and registration page variants CreatePages builds.
        /// Assigning Pages[0] goes through the setter; with no previous page, nothing is
        /// deactivated and the welcome page is activated.
        /// </summary>
        public WizardViewModel(IDeviceModel deviceType)
        {
            CreatePages(deviceType);

            //initialize with the first page
            CurrentPage = Pages[0];
        }

        #endregion // Constructor

        #region Mochi

        /// <summary>
        /// Every progress-area getter reads _currentPage, and the CurrentPage setter raises none of
        /// these names, so each handler calls this after a move to make bindings read them again.
        /// </summary>
        public void UpdateProgressArea()
        {
            OnPropertyChanged("ProgressAreaBackgroundPlain");

            OnPropertyChanged("ProgressAreaTitle_Text");
            OnPropertyChanged("ProgressAreaTitle_Visibility");

            OnPropertyChanged("ProgressAreaGrid_Visibility");

            OnPropertyChanged("ProgressArea_ConnectImagePath");
            OnPropertyChanged("ProgressArea_ConnectLabel");
            OnPropertyChanged("ProgressArea_ConnectLabelColor");

            OnPropertyChanged("ProgressArea_CloudImagePath");
            OnPropertyChanged("ProgressArea_CloudLabel");
            OnPropertyChanged("ProgressArea_CloudLabelColor");

            OnPropertyChanged("ProgressArea_SetupCompleteImagePath");
            OnPropertyChanged("ProgressArea_SetupCompleteLabel");
            OnPropertyChanged("ProgressArea_SetupCompleteLabelColor");
        }

        /// <summary>
        /// Handlers call this both before and after a possible page change, so state changed by the
        /// page's own click handler shows even when the page refuses to move.
        /// </summary>
        public void UpdateButtonState()
        {
            UpdateButtonShownState();
            UpdateButtonEnablement();
            UpdateButtonText();
        }

        /// <summary>
        /// IsNoThanksButtonShown is raised only here, never by the CurrentPage setter.
        /// </summary>
        public void UpdateButtonShownState()
        {
            OnPropertyChanged("IsBackButtonShown");
            OnPropertyChanged("IsSkipButtonShown");
            OnPropertyChanged("IsNoThanksButtonShown");
            OnPropertyChanged("IsNextButtonShown");
        }

        /// <summary>
        /// The CurrentPage setter raises none of these, so after navigation they refresh only
        /// through UpdateButtonState.
        /// </summary>
        public void UpdateButtonEnablement()
        {
            OnPropertyChanged("IsBackButtonEnabled");
            OnPropertyChanged("IsSkipButtonEnabled");
            OnPropertyChanged("IsNextButtonEnabled");
        }

        public void UpdateButtonText()
        {
            OnPropertyChanged("BackButtonText");
            OnPropertyChanged("SkipButtonText");
            OnPropertyChanged("NextButtonText");
        }

        /// <summary>
        /// Looked up on every read with the key shown; no value is cached here.
        /// </summary>
        public string UserManualButtonText
        {
            get
            {
                return LormeVia.LocaleMgr.Instance.LookupString("USER_MANUAL_btn");
            }
        }
        
        /// <summary>
        /// Requires a current page, like the other getters here that dereference _currentPage
        /// without a null check.
        /// </summary>
        public string ProgressAreaTitle_Text
        {
            get
            {
                return _currentPage.ProgressArea_Title;
            }
        }

        public bool ProgressAreaBackgroundPlain
        {
            get
            {
                return _currentPage.ProgressAreaBackgroundPlain;
            }
        }

        public bool ProgressAreaTitle_Visibility
        {
            get
            {
                return ShowProgressAreaTitle;
            }
        }

        public bool ProgressAreaGrid_Visibility
        {
            get
            {
                return ShowProgressAreaIconsAndText;
            }
        }

        /// <summary>
        /// Reads the device model in App.SharedData, not the deviceType passed to the constructor.
        /// </summary>
        public string LogoImagePath
        {
            get
            {
                return App.SharedData.DeviceModel.LogoImagePath;
            }
        }

        /// <summary>
        /// Relative pack URI into this assembly's resources: the active image while on the connect
        /// or select-device page, otherwise the _inactive one.
        /// </summary>
        public string ProgressArea_ConnectImagePath
        {
            get
            {
                if (IsProgressAreaConnectIconActive) return "/Onboarder;component/Resources/Images/connect.png";
                else return "/Onboarder;component/Resources/Images/connect_inactive.png"; 
            }
        }

        public string ProgressArea_ConnectLabel
        {
            get
            {
                return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_inf");
            }
        }

        /// <summary>
        /// For example, on the registration page the connect step is inactive, so this returns
        /// _MochiGray while the cloud label color returns _MochiBlue.
        /// </summary>
        public Color ProgressArea_ConnectLabelColor
        {
            get
            {
                if (IsProgressAreaConnectIconActive) return _MochiBlue;
                else return _MochiGray;
            }
        }

        public string ProgressArea_CloudImagePath
        {
            get
            {
                if (IsProgressAreaCloudIconActive) return "/Onboarder;component/Resources/Images/cloud.png";
                else return "/Onboarder;component/Resources/Images/cloud_inactive.png";
            }
        }

        public string ProgressArea_CloudLabel
        {
            get
            {
                return LormeVia.LocaleMgr.Instance.LookupString("CLOUD_inf");
            }
        }

        public Color ProgressArea_CloudLabelColor
        {
            get
            {
                if (IsProgressAreaCloudIconActive) return _MochiBlue;
                else return _MochiGray;
            }
        }

        public string ProgressArea_SetupCompleteImagePath
        {
            get
            {
                if (IsProgressAreaSetupCompleteIconActive) return "/Onboarder;component/Resources/Images/SetupComplete.png";
                else return "/Onboarder;component/Resources/Images/SetupComplete_inactive.png"; 
            }
        }

        public string ProgressArea_SetupCompleteLabel
        {
            get
            {
                return LormeVia.LocaleMgr.Instance.LookupString("SETUP_COMPLETE_inf");
            }
        }
        
        public Color ProgressArea_SetupCompleteLabelColor
        {
            get
            {
                if (IsProgressAreaSetupCompleteIconActive) return _MochiBlue;
                else return _MochiGray;
            }
        }

        #endregion Mochi

        #region Back Button
        
        /// <summary>
        /// No null check here, unlike IsBackButtonEnabled.
        /// </summary>
        public bool IsBackButtonShown
        {
            get
            {
                return _currentPage.IsBackButtonShown();
            }
        }

        /// <summary>
        /// False on the first page (index 0) whatever the page says. Also false with no current
        /// page, because &amp;&amp; stops before the index lookup.
        /// </summary>
        public bool IsBackButtonEnabled
        {
            get
            {
                return _currentPage != null && CurrentPageIndex != 0 &&
                    _currentPage.IsBackButtonEnabled();
            }
        }

        public string BackButtonText
        {
            get
            {
                return _currentPage.BackButtonText();
            }
        }

        /// <summary>
        /// Asks the page whether it may be left, then steps to the previous entry in Pages. It
        /// returns false on every path, unlike Next and No Thanks, which return true to finish.
        /// </summary>
        public bool OnBackButtonClicked()
        {
            try
            {
                if (_currentPage != null)
                {
                    App.Logger.Log("ViewModel::OnBackButtonClicked", "Leaving " + _currentPage.GetType().Name);

                    bool canGo = _currentPage.OnBackButtonClicked();

                    // Refreshes before the move so changes made by the page's handler appear even
                    // if it refuses to go back.
                    UpdateButtonState();

                    // The > 0 test also covers -1, when the current page is not found in Pages.
                    if (canGo && CurrentPageIndex > 0)
                    {
                        CurrentPage = Pages[CurrentPageIndex - 1];

                        App.Logger.Log("ViewModel::OnBackButtonClicked", "Entered " + _currentPage.GetType().Name);
                    }

                    // Second refresh for the page just entered, together with the progress area.
                    UpdateButtonState();
                    UpdateProgressArea();
                }
            }
            catch (Exception ex)
            {
                App.Logger.LogError("WizardViewModel::OnBackButtonClicked()", "", ex);
            }

            return false;
        }

        #endregion //Back Button

        #region Skip Button

        public bool IsSkipButtonShown
        {
            get
            {
                return _currentPage.IsSkipButtonShown();
            }
        }

        public bool IsSkipButtonEnabled
        {
            get
            {
                return _currentPage != null &&
                    _currentPage.IsSkipButtonEnabled();
            }
        }

        public string SkipButtonText
        {
            get
            {
                return _currentPage.SkipButtonText();
            }
        }

        /// <summary>
        /// On success it jumps straight to _SetupCompletePage, so the pages in between are never
        /// activated; only the page being left receives OnDeactivated. It returns false on every
        /// path.
        /// </summary>
        public bool OnSkipButtonClicked()
        {
            try
            {
                if (_currentPage != null)
                {
                    App.Logger.Log("ViewModel::OnSkipButtonClicked", "Leaving " + _currentPage.GetType().Name);

                    bool canGo = _currentPage.OnSkipButtonClicked();

                    UpdateButtonState();

                    if (canGo)
                    {
                        CurrentPage = _SetupCompletePage;

                        App.Logger.Log("ViewModel::OnSkipButtonClicked", "Entered " + _currentPage.GetType().Name);
                    }

                    UpdateButtonState();
                    UpdateProgressArea();
                }
            }
            catch (Exception ex)
            {
                App.Logger.LogError("WizardViewModel::OnSkipButtonClicked()", "", ex);
            }

            return false;
        }

        #endregion //Skip Button

        #region No Thanks Button

        /// <summary>
        /// Has a null check, unlike the other Is*Shown getters.
        /// </summary>
        public bool IsNoThanksButtonShown
        {
            get
            {
                return _currentPage != null &&
                    _currentPage.IsNoThanksButtonShown();
            }
        }

        /// <summary>
        /// Ignores any result from the page's handler and always advances, except on the last page,
        /// where it returns true with no page change.
        /// </summary>
        public bool OnNoThanksButtonClicked()
        {
            try
            {
                if (_currentPage != null)
                {
                    App.Logger.Log("ViewModel::OnNoThanksButtonClicked", "Leaving " + _currentPage.GetType().Name);

                    _currentPage.OnNoThanksButtonClicked();

                    UpdateButtonState();

                    //go to the next page or finish if on the last page
                    if (CurrentPageIndex == Pages.Count - 1)
                    {
                        return true;
                    }
                    else
                    {
                        CurrentPage = Pages[CurrentPageIndex + 1];

                        App.Logger.Log("ViewModel::OnNoThanksButtonClicked", "Entered " + _currentPage.GetType().Name);
                    }

                    UpdateButtonState();
                    UpdateProgressArea();
                }
            }
            catch (Exception ex)
            {
                App.Logger.LogError("WizardViewModel::OnNoThanksButtonClicked()", "", ex);
            }

            return false;
        }

        #endregion //No Thanks Button

        #region Next Button

        public bool IsNextButtonShown
        {
            get
            {
                return _currentPage.IsNextButtonShown();
            }
        }

        public bool IsNextButtonEnabled
        {
            get
            {
                return _currentPage != null && 
                    _currentPage.IsNextButtonEnabled();
            }
        }

        public string NextButtonText
        {
            get
            {
                return _currentPage.NextButtonText();
            }
        }

        /// <summary>
        /// Advances only if the page allows it. It returns true only when the page allows it on the
        /// last page, for example on the setup-complete page at index 5; otherwise it returns
        /// false.
        /// </summary>
        public bool OnNextButtonClicked()
        {
            try
            {
                if (_currentPage != null)
                {
                    App.Logger.Log("ViewModel::OnNextButtonClicked", "Leaving " + _currentPage.GetType().Name);
                    
                    bool canGo = _currentPage.OnNextButtonClicked();

                    UpdateButtonState();

                    //go to the next page or finish if on the last page
                    if (canGo)
                    {
                        // Leaving the last page means finishing, so true is returned at once
                        // without refreshing again.
                        if (CurrentPageIndex == Pages.Count - 1)
                        {
                            return true;
                        }
                        else
                        {
                            CurrentPage = Pages[CurrentPageIndex + 1];

                            App.Logger.Log("ViewModel::OnNextButtonClicked", "Entered " + _currentPage.GetType().Name);
                        }
                    }

                    UpdateButtonState();
                    UpdateProgressArea();
                }
            }
            catch (Exception ex)
            {
                App.Logger.LogError("WizardViewModel::OnNextButtonClicked()", "", ex);
            }

            return false;
        }

        #endregion //Next Button

        #region Page Management

        public PageViewBase CurrentPage
        {
            get
            {
                return _currentPage;
            }
            // Ignores null and the page already shown, so assigning the same page again does not
            // repeat OnDeactivated and OnActivated.
            private set
            {
                try
                {
                    if (value == _currentPage || value == null)
                    {
                        return;
                    }

                    // The old page is deactivated and unmarked before _currentPage changes, so it
                    // handles OnDeactivated while still current.
                    if (_currentPage != null)
                    {
                        _currentPage.OnDeactivated();

                        _currentPage.IsCurrentPage = false;
                    }

                    _currentPage = value;

                    _currentPage.IsCurrentPage = true;

                    // Only these button properties are raised here; enablement, back and skip
                    // text, No Thanks and the progress area depend on the callers' Update methods.
                    OnPropertyChanged("CurrentPage");

                    OnPropertyChanged("NextButtonText");
                    OnPropertyChanged("IsBackButtonShown");
                    OnPropertyChanged("IsSkipButtonShown");
                    OnPropertyChanged("IsNextButtonShown");

                    // Runs last, once IsCurrentPage is set and the notifications are sent. If it
                    // throws, the error is logged and _currentPage stays switched.
                    _currentPage.OnActivated();
                }
                catch (Exception ex)
                {
                    App.Logger.LogError("WizardViewModel::CurrentPage:set", "", ex);
                }
            }
        }
        public ReadOnlyCollection<PageViewBase> Pages
        {
            get
            {
                return _pages;
            }
        }

        /// <summary>
        /// The list order is fixed (welcome, EULA, connect, select device, registration, setup
        /// complete), and the handlers' index arithmetic depends on it.
        /// </summary>
        void CreatePages(IDeviceModel deviceType)
        {
            try
            {
                _WelcomePage = new WelcomePage();
                _EULAPage = new EULAPage();
                _SelectDevicePage = new SelectDevicePage();

                // If either flag in the first pair holds, both device-specific pages use the _MBL
                // variants. Otherwise the connect page is _MC and the registration page depends on
                // the second group of flags.
                if(deviceType.IsMyBookLive || deviceType.IsMyBookLiveDuo)
                {
                    _ConnectDevicePage = new ConnectDevicePage_MBL();
                    _RegistrationPage = new RegistrationPage_MBL();
                }
                else
                {
                    _ConnectDevicePage = new ConnectDevicePage_MC();

                    if(deviceType.IsMyCloudMirror || deviceType.IsMyCloudEX4 || deviceType.IsMyCloudEX2)
                        _RegistrationPage = new RegistrationPage_MCEX4();
                    else
                        _RegistrationPage = new RegistrationPage_MC();
                }
                _SetupCompletePage = new SetupCompletePage();

                List<PageViewBase> pages = new List<PageViewBase>();
                pages.Add(_WelcomePage);
                pages.Add(_EULAPage);
                pages.Add(_ConnectDevicePage);
                pages.Add(_SelectDevicePage);
                pages.Add(_RegistrationPage);
                pages.Add(_SetupCompletePage);

                // _pages is assigned only after every page is built; a failure before this point
                // is logged and not rethrown.
                _pages = new ReadOnlyCollection<PageViewBase>(pages);
            }
            catch (Exception ex)
            {
                App.Logger.LogError("WizardViewModel::CreatePages()", "", ex);
            }
        }

        /// <summary>
        /// Found with IndexOf, or -1 when no page is current or the lookup throws. The handlers
        /// compare it with 0 and with Count - 1.
        /// </summary>
        int CurrentPageIndex
        {
            get
            {
                try
                {
                    if (_currentPage != null)
                        return Pages.IndexOf(_currentPage);
                }
                catch (Exception ex)
                {
                    App.Logger.LogError("WizardViewModel::CurrentPageIndex:get", "", ex);
                }
                return -1;
            }
        }

        #endregion //Page Managment

        /// <summary>
        /// Forwards to the current page without a null check, like ShowProgressAreaIconsAndText.
        /// </summary>
        bool ShowProgressAreaTitle
        {
            get
            {
                return _currentPage.IsProgressAreaTitleShown;
            }
        }

        bool ShowProgressAreaIconsAndText
        {
            get
            {
                return _currentPage.IsProgressAreaIconsAndTextShown;
            }
        }

        /// <summary>
        /// The connect step spans two pages, connect and select device. On the welcome and EULA
        /// pages all three step flags are false.
        /// </summary>
        bool IsProgressAreaConnectIconActive
        {
            get
            {
                return (_currentPage ==  _ConnectDevicePage) || (_currentPage == _SelectDevicePage);
            }
        }

         bool IsProgressAreaCloudIconActive
         {
             get
             {
                 return (_currentPage == _RegistrationPage);
             }
         }

         bool IsProgressAreaSetupCompleteIconActive
         {
             get
             {
                 return (_currentPage == _SetupCompletePage);
             }
         }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate before the null check, so an unsubscribe between the check and the
        /// call cannot leave it null.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
