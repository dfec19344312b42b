/*
 * Editing surface for a GroupViewModel bound as the DataContext. Checkbox clicks and text edits
 * are forwarded as the UserAction event, which EditGroupWindow uses to reset its timeout.
 * IsEditable raises PropertyChanged so XAML bindings can follow it, and Validate checks the group
 * name.
 */
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using System;
using UserManagementLibrary.Annotations;
using UserManagementLibrary.ViewModels;

namespace UserManagementLibrary
{
	/// <summary>
	/// Interaction logic for EditGroupControl.xaml
	/// </summary>
	public partial class EditGroupControl : INotifyPropertyChanged
	{
		private bool _isEditable;
		/// <summary>
		/// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
		/// </summary>
		public bool IsEditable
		{
			get { return _isEditable; }
			set
			{
				_isEditable = value;
				OnPropertyChanged("IsEditable");
			}
		}

		public EditGroupControl()
		{
			InitializeComponent();
		}

		#region UserAction
		/// <summary>
		/// Raised on any change in data (user input)
		/// </summary>
		public event Action UserAction;

		private void RaiseUserAction()
		{
			// Does nothing when no handler is subscribed.
			if (UserAction != null) UserAction();
		}
		#endregion UserAction

		/// <summary>
		/// Returns null, meaning valid, when the DataContext is not a GroupViewModel, so a control
		/// with no group never blocks.
		/// </summary>
		public string Validate()
		{
			GroupViewModel model = this.DataContext as GroupViewModel;
			if (model == null)
			{
				return null;
			}
			else
			{
				return ValidateName(model);
			}
		}

		private string ValidateName(GroupViewModel model)
		{
			// IsNullOrEmpty lets a name made only of spaces pass.
			return string.IsNullOrEmpty(model.Name) ? "The group name must not be empty" : null;
		}

		private void OperationCheckBox_Click(object sender, RoutedEventArgs e)
		{
			RaiseUserAction();
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			RaiseUserAction();
		}

		#region INotifyPropertyChanged

		/// <summary>
		/// Event is raised when one of model properties is changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called when model's property is changed
		/// </summary>
		/// <param name="propertyName"> </param>
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Does nothing when no handler is subscribed.
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion INotifyPropertyChanged
	}
}
