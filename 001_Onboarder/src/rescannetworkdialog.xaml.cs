/*
 * Shows a modal yes/no prompt that asks the user to rescan their network. The two paragraph texts
 * come from the shared device model, and the XAML reads them through bindings because the window
 * is its own DataContext. The caller calls Popup, which blocks until the OK or Cancel handler sets
 * DialogResult. Popup then turns that result into Yes or No.
 */
using LormeVia;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace Onboarder
{
    public partial class RescanNetworkDialog : Window, INotifyPropertyChanged
    {
        public RescanNetworkDialog()
        {
            this.InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);
            // Owner is the application's main window so that CenterOwner places the dialog over it
            // and Popup can give it focus back after closing.
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Allows xaml to bind directly with the dialog's properties
            this.DataContext = this;
        }

        public MessageBoxResult Popup()
        {
            MessageBoxResult result = MessageBoxResult.No;

            // ShowDialog blocks until the window closes and returns the DialogResult that was set
            // by Ok_Click or Cancel_Click.
            bool? isOk = this.ShowDialog();

            // Give the owner the focus back
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }

            // Only an explicit true from Ok_Click gives Yes. False from Cancel_Click, or any other
            // way of closing the window, gives No.
            if (isOk != true)
            {
                result = MessageBoxResult.No;
            }
            else
            {
                result = MessageBoxResult.Yes;
            }

            return result;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        public string FirstParagraphText
        {
            get
            {
                // The text is read from the shared device model each time a binding reads the
                // property, so it follows whichever device model is current.
                return App.SharedData.DeviceModel.RescanYourNetwork1;
            }
        }
        public string SecondParagraphText
        {
            get
            {
                return App.SharedData.DeviceModel.RescanYourNetwork2;
            }
        }

        // EVENT HANDLERS //

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This is called from a left-button press anywhere on the window, so the user can drag
            // the dialog by its body.
            this.DragMove();
        }

        /// <summary>
        /// Event handler Cancel button click
        /// </summary>
        /// <param name="sender">from object</param>
        /// <param name="e">from event</param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Event handler for OK button click
        /// </summary>
        /// <param name="sender">from object</param>
        /// <param name="e">from event</param>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }


        /////////////////////////////////////////////////////////////////////////
        // PropertyChanged //
        /////////////////////////////////////////////////////////////////////////
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }

}
