/*
 * Wraps a ushort state code as a checkable entry that raises PropertyChanged when its check mark
 * or display text changes, and calls an owner-supplied callback after each real toggle.
 */
using System;
using System.ComponentModel;

namespace BRATEDOR.BELRAVEL.Common.Client.Settings
{
    public class DUStateCheckableItem : INotifyPropertyChanged
    {
        public DUStateCheckableItem(ushort state, bool initIsChecked, Action isCheckedChangedCallback)
        {
            State = state;
            // Sets the field directly, so construction raises no notification and does not run the
            // callback.
            _isChecked = initIsChecked;
            _isCheckedChangedCallback = isCheckedChangedCallback;
        }

        private readonly Action _isCheckedChangedCallback;

        public ushort State { get; }

        public string StateText => Enum.DeliveryUnitStateHandler.DefaultV1.GetValueText(State);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Assigning the current value fires neither PropertyChanged nor the callback.
                if (_isChecked == value)
                    return;
                _isChecked = value;
                NotifyPropertyChanged();
                // Runs after PropertyChanged, so the owner sees the new value; a null callback is
                // skipped.
                _isCheckedChangedCallback?.Invoke();
            }
        }

        /// <summary>
        /// StateText is recomputed on every read, so this lets bindings fetch the text again.
        /// </summary>
        public void ResourceCultureChanged()
        {
            NotifyPropertyChanged(nameof(StateText));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// From the IsChecked setter, CallerMemberName supplies "IsChecked".
        /// </summary>
        protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
