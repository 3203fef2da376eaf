/*
 * Describes a button whose title, visibility and layout are read through callbacks on every access
 * rather than stored. Because of this, its owner must call ResourceCultureChanged or
 * LayoutTypeChanged so that bindings re-read the values.
 */
using System;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace lanbeVia.Common
{
    public class CommandButtonData : INotifyPropertyChanged
    {
        private Func<string> _titleCallback;
        private Func<bool> _isVisibleCallback;
        private Func<LayoutType> _layoutTypeCallback;

        /// <summary>
        /// Callbacks and command are stored unchecked, so any of them may be null.
        /// </summary>
        public CommandButtonData(Func<string> titleCallback, ICommand command, Func<bool> isVisibleCallback, Func<LayoutType> layoutTypeCallback)
        {
            _titleCallback = titleCallback;
            Command = command;
            _isVisibleCallback = isVisibleCallback;
            _layoutTypeCallback = layoutTypeCallback;
        }

        /// <summary>
        /// A null callback gives a null title, a hidden button or a PhonePortrait layout.
        /// </summary>
        public string Title => _titleCallback?.Invoke();

        public ICommand Command { get; }
        public bool IsVisible => _isVisibleCallback?.Invoke() ?? false;
        public LayoutType LayoutType => _layoutTypeCallback?.Invoke() ?? LayoutType.PhonePortrait;

        #region Callback methods

        /// <summary>
        /// Raises only Title's notification; no method here signals a change to IsVisible.
        /// </summary>
        internal void ResourceCultureChanged()
        {
            NotifyPropertyChanged(nameof(Title));
        }

        internal void LayoutTypeChanged()
        {
            NotifyPropertyChanged(nameof(LayoutType));
        }

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion
    }
}
