/*
 * A dialog that lets only digit text into its numeric text boxes and, on OK, closes with a true
 * DialogResult only when the view model reports no error; otherwise it shows that error inline.
 * Every keystroke, text change and check-box click calls a callback supplied by the caller, and
 * the code leaves what that callback resets up to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using UserManagementLibrary.Annotations;
using UserManagementLibrary.ViewModels;
using System.Text.RegularExpressions;

namespace UserManagementLibrary
{
  /// <summary>
  /// Interaction logic for SecurityOptionsWindow.xaml
  /// </summary>
  public partial class SecurityOptionsWindow : Window
  {
    private readonly Action _resetTimeOutAction;

    public SecurityOptionsWindow(Action resetTimeOutAction)
    {
      _resetTimeOutAction = resetTimeOutAction;
      InitializeComponent();
    }

    /// <summary>
    /// DataContext must be a SecurityOptionsViewModel before OK is clicked; any other type makes
    /// this cast throw.
    /// </summary>
    private SecurityOptionsViewModel ViewModel
    {
      get { return (SecurityOptionsViewModel)DataContext; }
    }

    private void NumericTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // A fresh keystroke hides the error from an earlier OK attempt.
      ErrorTextBlock.Visibility = Visibility.Hidden;
      _resetTimeOutAction.Invoke();

      // Marking the event handled drops the typed text, so "7" goes through while "-" or "." is
      // blocked, which rules out typing negative or decimal values.
      e.Handled = !ValidateInput(e.Text);
    }

    private static bool ValidateInput(string input)
    {
      // At least one character is required and every character must be an ASCII digit, so an empty
      // string fails.
      return Regex.IsMatch(input, "^[0-9]+$");
    }

    private void NumericTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
    {
      if (e.DataObject.GetDataPresent(typeof(String)))
      {
        var input = (String)e.DataObject.GetData(typeof(String));

        // A paste is all or nothing: "12a" cancels the whole paste rather than inserting "12".
        if (!ValidateInput(input))
        {
          e.CancelCommand();
        }
      }
      else
      {
        // Data with no string form is refused outright.
        e.CancelCommand();
      }
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
      // Only a null Error counts as valid; any non-null string keeps the dialog open.
      if (ViewModel.Error == null)
        DialogResult = true;
      else
      {
        ErrorTextBlock.Visibility = Visibility.Visible;
        ErrorTextBlock.Text = ViewModel.Error;
      }
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
    {
      _resetTimeOutAction.Invoke();
    }

    private void OnCheckBoxClick(object sender, RoutedEventArgs e)
    {
      _resetTimeOutAction.Invoke();
    }
  }
}
