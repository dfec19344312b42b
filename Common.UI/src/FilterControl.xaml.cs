using System;
using System.Windows;
using System.Windows.Controls;

namespace Common.UI
{
    /// <summary>
    /// Interaction logic for FilterControl.xaml
    /// </summary>
    public partial class FilterControl 
    {
        public FilterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to every input in the XAML, including the content box's SelectionChanged, so caret
        /// moves also raise UserAction.
        /// </summary>
        private void OnUserActionPerformed(object sender, RoutedEventArgs routedEventArgs)
        {
            RaiseUserAction();
        }

        public event Action UserAction;

        private void RaiseUserAction()
        {
            // The local copy keeps the null check and the call on the same delegate if a handler
            // unsubscribes in between.
            var handler = UserAction;
            if (handler != null) handler();
        }

        private void OnApplyButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseApplyAction();
        }

        /// <summary>
        /// Raised only by the Apply button; the host must validate and apply the filter itself.
        /// </summary>
        public event Action ApplyAction;

        private void RaiseApplyAction()
        {
            var handler = ApplyAction;
            if (handler != null) handler();
        }

        /// <summary>
        /// Display error with the provided error message
        /// </summary>
        /// <param name="error">Input error message to display</param>
        public void ShowError(string error)
        {
            ErrorTextBlock.Text = error;
            ErrorTextBlock.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Clears all displayed errors, if any
        /// </summary>
        public void HideError()
        {
            // Hidden rather than Collapsed keeps the space reserved, so the layout does not shift.
            ErrorTextBlock.Visibility = Visibility.Hidden;
        }
    }
}
