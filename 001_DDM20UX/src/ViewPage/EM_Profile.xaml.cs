/*
 * Two bindable view models for a profile display: EMProfileProperty holds a profile's name,
 * startup label, startup text, launch time and a list of entries, and EMProfileInfoProperty
 * describes one numbered application file in that list. Each setter raises PropertyChanged only
 * when the new string differs from the stored one, so bound views skip redundant refreshes.
 */
using DorreTia.Utility;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DDM2._0_UX.ViewPage {
    public class EMProfileProperty : INotifyPropertyChanged {
        private string _AutomaticStartup;
        public string AutomaticStartup {
            get { return _AutomaticStartup; }
            set {
                if (_AutomaticStartup != value) {
                    _AutomaticStartup = value;
                    NotifyPropertyChanged("AutomaticStartup");
                }
            }
        }

        private string _ProfileName;
        public string ProfileName {
            get { return _ProfileName; }
            set {
                if (_ProfileName != value) {
                    _ProfileName = value;
                    NotifyPropertyChanged("ProfileName");
                }
            }
        }

        private string _AutoStartupText;
        public string AutoStartupText {
            get { return _AutoStartupText; }
            set {
                if (_AutoStartupText != value) {
                    _AutoStartupText = value;
                    NotifyPropertyChanged("AutoStartupText");
                }
            }
        }

        private string _LaunchTime;
        public string LaunchTime {
            get { return _LaunchTime; }
            set {
                if (_LaunchTime != value) {
                    _LaunchTime = value;
                    NotifyPropertyChanged("LaunchTime");
                }
            }
        }

        /// <summary>
        /// Assigning a new collection here raises no PropertyChanged; bindings follow the list only
        /// through the ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<EMProfileInfoProperty> Infos { get; set; }

        /// <summary>
        /// The name and startup label come from localized resources; the label gets a " :" suffix,
        /// so a resource text X becomes "X :".
        /// </summary>
        public EMProfileProperty() {
            this.ProfileName = LanguageLibrary.FindResourceString("EAProfile");
            this.Infos = new ObservableCollection<EMProfileInfoProperty>();
            this.AutomaticStartup = LanguageLibrary.FindResourceString("LaunchStartup") + " :";
        }

        /// <summary>
        /// AutomaticStartup keeps its label. Infos is emptied in place, so bound lists see a reset
        /// of the same collection.
        /// </summary>
        public void ClearProperty() {
            this.ProfileName = null;
            this.AutoStartupText = null;
            this.LaunchTime = null;
            this.Infos.Clear();
        }

        // NotifyPropertyChanged 
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event fires only when a handler is subscribed, and propName must match the property
        /// name for bindings to update.
        /// </summary>
        public void NotifyPropertyChanged(string propName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }

    public class EMProfileInfoProperty : INotifyPropertyChanged {
        private int _Index;
        private string _SelectedAppFile;
        private string _AppFileDesc;

        public string AppFileDesc {
            get { return _AppFileDesc; }
            set {
                if (_AppFileDesc != value) {
                    _AppFileDesc = value;
                    NotifyPropertyChanged("AppFileDesc");
                }
            }
        }

        /// <summary>
        /// Computed from the index and file on each read, with no notification. Index 3 and file
        /// "a.exe" give "3.a.exe".
        /// </summary>
        public string NarratorDescrption {
            get {
                return _Index.ToString() + "." + _SelectedAppFile;
            }
        }

        public EMProfileInfoProperty(int index, string selectedAppFile) {
            this._Index = index;
            this._SelectedAppFile = selectedAppFile;
            // Written to the field directly, so construction raises no event. A later set can make
            // it differ from NarratorDescrption.
            this._AppFileDesc = _Index.ToString() + "." + _SelectedAppFile;
        }

        // NotifyPropertyChanged 
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propName) {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
