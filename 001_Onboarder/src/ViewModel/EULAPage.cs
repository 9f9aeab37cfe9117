/*
 * View model for the license agreement page. The wizard's Next button is allowed only while the
 * agreement checkbox value is true. The progress area shows a plain background and a localized
 * title instead of its icons and text.
 */
using System.Windows;
using System.Windows.Controls;
using LormeVia;
using WDLog;
using WDUtilities;

namespace Onboarder.ViewModel
{
	public class EULAPage : PageViewBase
	{
		#region Properties

		private bool _IsEulaAgreementChecked;
		public bool IsEulaAgreementChecked
		{
			get { return _IsEulaAgreementChecked; }
			set
			{
				_IsEulaAgreementChecked = value;

                OnPropertyChanged("IsEulaAgreementChecked");

                // UpdateWizardButtonState runs after the field is stored, so any check of
                // IsNextButtonEnabled made during it sees the new value.
                UpdateWizardButtonState();
			}            
		}


        internal override bool ProgressAreaBackgroundPlain { get { return true; } }

        internal override bool IsProgressAreaIconsAndTextShown { get { return false; } }
        internal override string ProgressArea_Title { get { return LocaleMgr.Instance.LookupString("EULA_PAGE_TITLE"); } }
        internal override bool IsProgressAreaTitleShown { get { return true; } }


        #endregion Properties

        // Contructor

        public EULAPage() : base() { }


        #region NextButton methods	

        /// <summary>
        /// The field starts as false, so Next stays disabled until the agreement is checked.
        /// </summary>
        internal override bool IsNextButtonEnabled()
        {
            return IsEulaAgreementChecked;
        }

        #endregion NextButton methods
    }
}
