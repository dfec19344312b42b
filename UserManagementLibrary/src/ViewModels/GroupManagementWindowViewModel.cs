/*
 * Drives a window that lists authorisation groups and lets the user add, duplicate, edit and
 * remove them through an EditGroupWindow dialog. Groups are loaded once from the transaction
 * object at construction and held as GroupViewModel wrappers. Each accepted dialog commits the
 * wrapper into its data model and forwards the change to the transaction, while ValidateAndCommit
 * and Reset act on the whole transaction. User actions call the supplied time-out reset callback
 * first, and the selected index decides which commands are enabled and what SelectedGroup returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Transactions;

namespace UserManagementLibrary.ViewModels
{
	public class GroupManagementWindowViewModel : ViewModelBase
	{
		public RelayCommand AddCommand { get; private set; }
		public RelayCommand AddDuplicateCommand { get; private set; }
		public RelayCommand EditCommand { get; private set; }
		public RelayCommand RemoveCommand { get; private set; }

		public IEnumerable<GroupViewModel> Groups
		{
			get { return _groups; }
		}

		public int SelectedGroupIndex
		{
			get { return _selectedGroupIndex; }
			set
			{
				// Any selection set counts as activity, so the time-out is reset even when the
				// index does not change.
				_resetTimeOutAction();
				if (_selectedGroupIndex != value)
				{
					_selectedGroupIndex = value;
					RaisePropertyChanged("SelectedGroupIndex");
					RaisePropertyChanged("SelectedGroup");
				}
				// Adding to an empty list keeps the index but selects a group, so the commands
				// that need one are requeried on every set.
				AddDuplicateCommand.RaiseCanExecuteChanged();
				EditCommand.RaiseCanExecuteChanged();
				RemoveCommand.RaiseCanExecuteChanged();
			}
		}

		public GroupViewModel SelectedGroup
		{
			// Returns null for -1 or for any index outside the list, such as after the last group
			// is removed.
			get { return IsGroupSelected() ? _groups[SelectedGroupIndex] : null; }
		}

		private readonly TransactionGroupManagement _groupManagement;
		private readonly Action _resetTimeOutAction;
		private readonly ObservableCollection<GroupViewModel> _groups = new ObservableCollection<GroupViewModel>();
		private int _selectedGroupIndex;
		/// <summary>
		/// Holds the most recent dialog so CloseDialogs can close it; each command replaces it.
		/// </summary>
		private EditGroupWindow _editGroupWindow = null;


		public GroupManagementWindowViewModel(TransactionGroupManagement groupManagement, Action resetTimeOutAction)
		{
			AddCommand = new RelayCommand(AddCommandExecute);
			AddDuplicateCommand = new RelayCommand(AddDuplicateCommandExecute, IsGroupSelected);
			EditCommand = new RelayCommand(EditCommandExecute, IsGroupSelected);
			RemoveCommand = new RelayCommand(RemoveCommandExecute, IsGroupSelected);

			_groupManagement = groupManagement;
			_resetTimeOutAction = resetTimeOutAction;

			Initialise();
		}

		private void AddCommandExecute()
		{
			_resetTimeOutAction();
			// Starts from a template from the transaction and creates the group only if the dialog
			// returns true; a null or false result leaves nothing created.
			var authGroup = _groupManagement.BuildGroupTemplate();
			var groupViewModel = new GroupViewModel(authGroup);

			_editGroupWindow = new EditGroupWindow(_resetTimeOutAction, ValidateGroup);
			_editGroupWindow.Title = "Add User Group";
			_editGroupWindow.DataContext = groupViewModel;

			if (_editGroupWindow.ShowDialog() ?? false)
			{
				groupViewModel.CommitChanges();
				authGroup = groupViewModel.GetDataModel();
				_groupManagement.CreateAuthorisationGroup(authGroup);
				_groups.Add(groupViewModel);
				// Selects the new group, which is the last item, and this also requeries the
				// selection-dependent commands.
				SelectedGroupIndex = _groups.Count - 1;
			}
		}

		private void AddDuplicateCommandExecute()
		{
			_resetTimeOutAction();
			_editGroupWindow = new EditGroupWindow(_resetTimeOutAction, ValidateGroup);
			_editGroupWindow.Title = "Duplicate User Group";
			var authGroup = _groupManagement.BuildGroupTemplate();
			// The copy keeps the template's id and definition set while taking the source's name,
			// description and matching operation values.
			CopyGroupParameters(SelectedGroup.GetDataModel(), authGroup);
			var groupViewModel = new GroupViewModel(authGroup);
			_editGroupWindow.DataContext = groupViewModel;

			if (_editGroupWindow.ShowDialog() ?? false)
			{
				groupViewModel.CommitChanges();
				_groupManagement.CreateAuthorisationGroup(groupViewModel.GetDataModel());
				_groups.Add(groupViewModel);
				SelectedGroupIndex = _groups.Count - 1;
			}
		}

		private void CopyGroupParameters(AuthorisationGroup source, AuthorisationGroup destination)
		{
			destination.Name = source.Name;
			destination.Description = source.Description;
			// Iterates the destination's definitions, so definitions only in the source are
			// dropped and those only in the template keep their template values. Example: a source
			// granting op A, with a template holding A and B, ends with A true and B false. Two
			// operations with the same id in one source definition make SingleOrDefault throw.
			foreach (var definition in destination.Definitions)
			{
				var def = source.Definitions.FirstOrDefault(d => d.Id == definition.Id);
				if (def == null) continue;
				foreach (var operation in definition.Operations)
				{
					var op = def.Operations.SingleOrDefault(o => o.Id == operation.Id);
					operation.Value = op != null && op.Value;
				}
			}
		}

		private void EditCommandExecute()
		{
			_resetTimeOutAction();
			_editGroupWindow = new EditGroupWindow(_resetTimeOutAction, ValidateGroup);
			_editGroupWindow.DataContext = SelectedGroup;

			// Edits are made directly on the selected wrapper, so a cancel must reset it from its
			// data model to undo them in the list.
			if (!(_editGroupWindow.ShowDialog() ?? false))
			{
				SelectedGroup.ResetChanges();
			}
			else
			{
				SelectedGroup.CommitChanges();
				_groupManagement.UpdateAuthorisationGroup(SelectedGroup.GetDataModel());
			}
		}

		private void RemoveCommandExecute()
		{
			_resetTimeOutAction();
			var messageBoxResult = MessageBox.Show(
				"Are you sure you want to completely remove this group?",
				"Group removing",
				MessageBoxButton.YesNo);

			if (messageBoxResult == MessageBoxResult.Yes)
			{
				// The transaction removes the group by name, not by id. Afterwards the first group
				// is selected, or -1 when none remain, which disables the selection commands.
				_groupManagement.RemoveAuthorisationGroup(SelectedGroup.Name);
				_groups.Remove(SelectedGroup);
				SelectedGroupIndex = _groups.Count > 0 ? 0 : -1;
			}
			_resetTimeOutAction();
		}

		private string ValidateGroup(GroupViewModel groupViewModel)
		{
			if (string.IsNullOrEmpty(groupViewModel.Name))
			{
				return "Group name must not be empty";
			}

			// A clash with a different id is an error, while the group being edited matches itself
			// by id and passes; the comparison is case-sensitive.
			bool exists = _groups.Any(ag => ag.Name == groupViewModel.Name && ag.Id != groupViewModel.Id);
			if (exists)
			{
				return "Authorisation group with the same name already exists";
			}

			if (groupViewModel.Name == "None")
			{
				return "The given authorisation group name is reserved and can not be applied";
			}

			// Null means valid; otherwise the message of the first failing rule is returned.
			return null;
		}

		private bool IsGroupSelected()
		{
			return SelectedGroupIndex > -1 && SelectedGroupIndex < _groups.Count;
		}

		private void Initialise()
		{
			// Each available group is fetched again for its full details; the query is lazy and
			// runs as the loop enumerates it.
			var authGroups = _groupManagement.GetAvailableAuthorisationGroups().Select(gn => _groupManagement.GetAuthorisationGroupDetails(gn.Id));
			foreach (var ag in authGroups)
			{
				var group = new GroupViewModel(ag);
				_groups.Add(group);
			}
		}

		/// <summary>
		/// Returns the transaction's validation message without committing, or null after the
		/// commit.
		/// </summary>
		public string ValidateAndCommit()
		{
			_resetTimeOutAction();
			var validationResult = _groupManagement.Validate();
			if (validationResult != null)
				return validationResult;
			_groupManagement.Commit();
			return null;
		}

		public void Reset()
		{
			_groupManagement.Reset();
		}

		public void CloseDialogs()
		{
			// IsLoaded keeps this from closing a dialog that was never shown or is already closed.
			if (_editGroupWindow != null && _editGroupWindow.IsLoaded)
			{
				_editGroupWindow.Close();
			}
		}
	}
}
