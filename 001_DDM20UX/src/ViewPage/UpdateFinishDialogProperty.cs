/*
 * Holds the update type a finish dialog shows and raises PropertyChanged when it changes, so bound
 * views refresh; it starts as UpdateType.FW.
 */
using System.ComponentModel;
using DDMextension.BackGroundWorker;

namespace DDM2._0_UX.ViewPage
{
    public class UpdateFinishDialogProperty : INotifyPropertyChanged
    {
        private UpdateType _UpdatedType;
        public UpdateType UpdatedType
        {
            get { return _UpdatedType; }
            set
            {
                // Assigning the current value again raises no event.
                if (_UpdatedType != value)
                {
                    _UpdatedType = value;
                    NotifyPropertyChanged("UpdatedType");
                }
            }
        }

        public UpdateFinishDialogProperty()
        {
            // Sets the field directly, so construction raises no PropertyChanged.
            _UpdatedType = UpdateType.FW;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        public void NotifyPropertyChanged(string propName)
        {
            // With no subscribers, nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
