using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// BeginInvoke takes a Delegate, and an anonymous method can only convert to a concrete
    /// delegate type, which this parameterless void type supplies.
    /// </summary>
    public delegate void SimpleDelegate();

    public abstract class PageViewBase : INotifyPropertyChanged
    {
        private bool _isCurrentPage;

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Protected Methods
        protected PageViewBase()
        {
        }
        #endregion

        #region Public Properties
        public WizardViewModel ViewModel
        {
            get
            {
                // Null when the main window's DataContext is not a WizardViewModel; throws if
                // Application.Current.MainWindow is null.
                return Application.Current.MainWindow.DataContext as WizardViewModel;
            }
        } 
        #endregion

        #region Public Properties
        public bool IsCurrentPage
        {
            get
            {
                return _isCurrentPage;
            }
            set
            {
                // Assigning the current value again raises no PropertyChanged.
                if (value == _isCurrentPage)
                {
                    return;
                }
                _isCurrentPage = value;
                this.OnPropertyChanged("IsCurrentPage");
            }
        } 
        #endregion

        #region Public Methods
        public void UpdateWizardButtonState()
        {
            //Best effort
            SimpleDelegate myUpdateButtonDelegate = new SimpleDelegate( delegate() {
                // The main window is checked inside the delegate because the delegate runs later,
                // and ViewModel reads MainWindow.DataContext without a null check.
                if( Application.Current.MainWindow != null )
                {
                    if (this.ViewModel != null)
                    {
                        // Any exception from the button refresh is swallowed, so a failed update
                        // leaves the buttons as they were.
                        try
                        {
                            this.ViewModel.UpdateButtonState();
                        }
                        catch { };
                    }
                }
            } );
            // BeginInvoke returns at once and runs the delegate later on the UI thread, so this
            // can be called from any thread. Send is the highest dispatcher priority, so the
            // update runs ahead of other queued work.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, myUpdateButtonDelegate);
        }
        #endregion

        #region Internal Methods
        // When this page is about to show up, this method will be called.
        internal virtual void OnActivated()
        {
        }

        // If background needs to be plain, override this method and return true.
        internal virtual bool ProgressAreaBackgroundPlain
        {
            get
            {
                return false;
            }
        }

        // Determines whether the progress area should show the title or not.
        internal virtual bool IsProgressAreaTitleShown
        {
            get
            {
                return false;
            }
        }

        // The default text returned is an empty string; override this method to return a proper text
        // if a title is shown. 
        internal virtual string ProgressArea_Title
        {
            get
            {
                return "";
            }
        }

        // Check whether the progress area should show the icons and the text below.
        internal virtual bool IsProgressAreaIconsAndTextShown
        {
            get
            {
                return true;
            }
        }

         // If Back button needs to be hidden, override this method and return false. By default, the wizard always
        // shows the Back button.
        internal virtual bool IsBackButtonShown()
        {
            return true;
        }

        // If Back button needs a different text, override this method and return the text. By default, the wizard
        // returns the localized "BACK" text.
        internal virtual string BackButtonText()
        {
            return LormeVia.LocaleMgr.Instance.LookupString("BACK_btn", "Default");
        }

        // If Back button needs to be disabled, override this method and return false. By default, the wizard
        // returns true, indicating that if Back button is shown, it should be clickable by the end user.
        internal virtual bool IsBackButtonEnabled()
        {
            return true;
        }

        /*
         * If you need to carry out your own logic for the event that the Back button
         * is clicked on, override this method and carry out your logic. Return true if the default
         * logic should be executed, false if the default logic should be skipped. By default, 
         * after this method is called, the wizard's default logic will be executed.
         */
        internal virtual bool OnBackButtonClicked()
        {
            return true;
        }

        /// <summary>
        /// Unlike Back and Next, the Skip button is hidden unless a page overrides this.
        /// </summary>
        internal virtual bool IsSkipButtonShown()
        {
            return false;
        }

        internal virtual string SkipButtonText()
        {
            return LormeVia.LocaleMgr.Instance.LookupString("SKIP_btn", "Default");
        }

        internal virtual bool IsSkipButtonEnabled()
        {
            return true;
        }

        internal virtual bool OnSkipButtonClicked()
        {
            return true;
        }

        /// <summary>
        /// The No Thanks button is hidden by default, and clicking it does nothing unless a page
        /// overrides the click method.
        /// </summary>
        internal virtual bool IsNoThanksButtonShown()
        {
            return false;
        }

        internal virtual void OnNoThanksButtonClicked()
        {
        }

        // If Next button needs to be hidden, override this method and return false. By default, the wizard
        // returns true, indicating that the Next button is shown.
        internal virtual bool IsNextButtonShown() 
        {          
            return true;
        }

        // If Next button needs a different text, override this method and return the text. By default, the wizard
        // returns the localized "NEXT" text.
        internal virtual string NextButtonText()
        {
            return LormeVia.LocaleMgr.Instance.LookupString("NEXT_btn", "Default");
        }

        // If Next button needs to be disabled, override this method and return false. By default, the wizard
        // returns true, indicating that if Next button is shown, it should be clickable by the end user.
        internal virtual bool IsNextButtonEnabled()
        {          
            return true;
        }

        /*
         * If you need to carry out your own logic for the event that the Next button
         * is clicked on, override this method and carry out your logic. Return true if the default
         * logic should be executed, false if the default logic should be skipped. By default, 
         * after this method is called, the wizard's default logic will be executed.
         */
        internal virtual bool OnNextButtonClicked()
        {
            return true;
        }

        // When this page is about to leave, this method will be called.
        internal virtual void OnDeactivated()
        {
        }
        #endregion

        #region Protected Methods
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        } 
        #endregion
    }
}
