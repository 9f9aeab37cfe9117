/*
 * Holds a test item's description, status, result, blocking and fix-it flags and its device test,
 * and raises PropertyChanged so bound views refresh. ShowFixIt notifies on every set, even when
 * the value is unchanged.
 */
using System.ComponentModel;

using WDNetAnalyzer.DeviceTests;


namespace Onboarder.Utilities
{
    public partial class TestItem : INotifyPropertyChanged
    {
        private string _Name;
        private string _Description;
        private int _Status;
        public bool _Result;
        public bool _IsBlockingTest;

        public bool _ShowFixIt;

        public string Description { get { return _Description; } }

        public bool ShowFixIt
        {
            get
            {
                return _ShowFixIt;
            }
            set
            {
                _ShowFixIt = value;
                this.OnPropertyChanged("ShowFixIt");
            }
        }

        /// <summary>
        /// True only while _Status is 1. Its value comes from _Status, so this property is not
        /// notified by ShowFixIt's setter.
        /// </summary>
        public bool IsSpinnerShown
        {
            get
            {
                return _Status == 1;
            }
        }

        public ITest DeviceTest { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps a concurrent unsubscribe from nulling the event between the
            // check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
