/*
 * Wraps an authorisation group for editing. Name and description are buffered in change-notifying
 * fields and definitions are wrapped as DefinitionViewModels. CommitChanges writes the buffers
 * into the group and cascades to definitions, while ResetChanges reloads them from it. Id always
 * reads straight from the group.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary.ViewModels
{
	public class GroupViewModel : ViewModelBase
	{
		public string Id
		{
			get { return _authorisationGroup.Id; }
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value) return;
				_name = value;
				RaisePropertyChanged("Name");
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				if (_description == value) return;
				_description = value;
				RaisePropertyChanged("Description");
			}
		}

		public IEnumerable<DefinitionViewModel> Definitions
		{
			get { return _definitions; }
		}

		private readonly List<DefinitionViewModel> _definitions = new List<DefinitionViewModel>();
		private readonly AuthorisationGroup _authorisationGroup;
		private string _name;
		private string _description;


		public GroupViewModel(AuthorisationGroup authorisationGroup)
		{
			_authorisationGroup = authorisationGroup;
			Name = authorisationGroup.Name;
			Description = authorisationGroup.Description;
			_definitions.AddRange(authorisationGroup.Definitions.Select(d => new DefinitionViewModel(d)));
		}

		public AuthorisationGroup GetDataModel()
		{
			// Commits first, so the returned group reflects pending edits; callers get the wrapped
			// instance itself.
			CommitChanges();
			return _authorisationGroup;
		}

		public void CommitChanges()
		{
			_authorisationGroup.Name = Name;
			_authorisationGroup.Description = Description;
			// Cascades through the definitions down to each operation's Value.
			_definitions.ForEach(d => d.CommitChanges());
		}

		public void ResetChanges()
		{
			Name = _authorisationGroup.Name;
			Description = _authorisationGroup.Description;
			_definitions.ForEach(d => d.ResetChanges());
		}
	}
}
