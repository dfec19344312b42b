/*
 * Wraps one authorisation definition for binding, exposing its id and name as fixed values and one
 * OperationViewModel per operation. Commit and reset are passed down to every operation, so edits
 * stay in the operation wrappers until they are committed.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary.ViewModels
{
    public class DefinitionViewModel : ViewModelBase
    {
        public string Id { get; private set; }
        public string Name { get; private set; }

        public IEnumerable<OperationViewModel> Operations
        {
            get { return _operations; }
        }

        private readonly List<OperationViewModel> _operations = new List<OperationViewModel>();
        private AuthorisationDefinition _authorisationDefinition;


        public DefinitionViewModel(AuthorisationDefinition authorisationDefinition)
        {
            _authorisationDefinition = authorisationDefinition;
            Id = authorisationDefinition.Id;
            Name = authorisationDefinition.Name;
            // Operations are wrapped once here, in source order, and the list is not rebuilt
            // afterwards.
            _operations.AddRange(authorisationDefinition.Operations.Select(o => new OperationViewModel(o)));
        }

        /// <summary>
        /// Writes each operation's edited Value back into its data model.
        /// </summary>
        public void CommitChanges()
        {
            _operations.ForEach(o => o.CommitChanges());
        }

        public void ResetChanges()
        {
            _operations.ForEach(o => o.ResetChanges());
        }
    }
}
