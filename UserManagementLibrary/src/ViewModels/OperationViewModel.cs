/*
 * Buffers an authorisation operation's on/off Value for binding. Id, name and description are
 * copied once at construction, and Value reaches the operation only through CommitChanges and is
 * restored from it by ResetChanges.
 */
using GalaSoft.MvvmLight;
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary.ViewModels
{
    public class OperationViewModel : ViewModelBase
    {
        private readonly AuthorisationOperation _authorisationOperation;

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }

        public bool Value
        {
            get { return _value; }
            set
            {
                // Skipping equal values avoids change notifications, so a reset with no edits
                // raises nothing.
                if (_value == value) return;
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        private bool _value;


        public OperationViewModel(AuthorisationOperation authorisationOperation)
        {
            _authorisationOperation = authorisationOperation;
            Id = authorisationOperation.Id;
            Name = authorisationOperation.Name;
            Description = authorisationOperation.Description;
            Value = authorisationOperation.Value;
        }

        public void CommitChanges()
        {
            _authorisationOperation.Value = Value;
        }

        public void ResetChanges()
        {
            Value = _authorisationOperation.Value;
        }
    }
}
