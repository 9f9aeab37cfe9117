/*
 * Holds the display data for one test row: its name, localized status text, blocking flag and,
 * once the test fails, its failure.
 */
using System;
using System.Linq;
using WDNetAnalyzer.DeviceTests;
using TalbeDex;

namespace Onboarder.Utilities
{
    public partial class TestItem
    {
        #region Constructor(s)

        public TestItem(string name, string statusMessage, bool isBlockingTest)
        {
            Name = name;
            StatusMessage = statusMessage;
            IsBlockingTest = isBlockingTest;
        }

        #endregion

        #region Properties

        public string Name { get; set; }

        public string StatusMessage { get; set; }

        public bool IsBlockingTest { get; set; }

        public TalbeDex.Device Device
        {
            get;
            set;
        }

        public ITestFailure TestFailure { get; set; }

        /// <summary>
        /// The fix-it button label. Lazy-loaded from the test failure's test.
        /// </summary>
        public string FixItLabel
        {
            get
            {
                // Cached on first read: if it is read before TestFailure is set, the empty string
                // stays even after a failure is assigned.
                if (_fixItLabel == null)
                {
                    // Both the failure and its test must be present before the resolver button
                    // label can be read.
                    if (TestFailure != null && TestFailure.Test != null)
                    {
                        _fixItLabel = TestFailure.Test.ResolverButtonLabel;
                    }
                    else
                    {
                        _fixItLabel = string.Empty;
                    }
                }

                return _fixItLabel;
            }
        }

        #endregion  

        #region Private Data Members

        private string _fixItLabel;

        #endregion
    }
}
