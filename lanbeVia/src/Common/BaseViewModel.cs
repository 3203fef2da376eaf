/*
 * Base view model that serves localized strings through an indexer and a device-dependent layout
 * type, and raises PropertyChanged for both so bindings refresh. UpdateOnAppearing first compares
 * the current UI culture name with the one last recorded and, if it differs, re-raises the Strings
 * notification before running OnAppearing. AdaptLayout maps the device idiom and the page size to
 * one of four layout values, and it notifies only when that value changes. Subclasses hook in
 * through the virtual OnAppearing, OnDisappearing, OnLayoutTypeChanged and ResourceCultureChanged
 * methods.
 */
using lanbeVia.Properties;
using Plugin.Toasts;
using BRATEDOR.Stockyard.Common;
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Diagnostics;
using Xamarin.Forms;
using System.ComponentModel;

namespace lanbeVia.Common
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Recorded at construction so CheckUpdateStrings can detect a culture switch by comparing
        /// names.
        /// </summary>
        private string _lastLanguage = CultureInfo.CurrentUICulture.Name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LayoutType _layoutType = LayoutType.PhonePortrait;

        public BaseViewModel()
        {
            Strings = new NotifyingResources(Resources.ResourceManager);

            // Requires Application.Current to be an App; otherwise app is null and reading
            // MobileClientService throws NullReferenceException.
            App app = Application.Current as App;
            MobileClientService = app.MobileClientService;
        }
        public NotifyingResources Strings { get; }

        protected virtual void ResourceCultureChanged()
        {
            // An override that skips the base call leaves this name stale, so every later
            // appearing would notify again.
            _lastLanguage = CultureInfo.CurrentUICulture.Name;
            // The Strings instance stays the same, so raising its name is what makes bindings
            // re-read indexed keys in the new culture.
            NotifyPropertyChanged(nameof(Strings));
        }

        private void CheckUpdateStrings()
        {
            if (_lastLanguage != CultureInfo.CurrentUICulture.Name)
            {
                ResourceCultureChanged();
            }
        }

        public void UpdateOnAppearing()
        {
            CheckUpdateStrings();
            OnAppearing();
        }

        protected virtual void OnAppearing()
        {
        }

        public void UpdateOnDisappearing()
        {
            OnDisappearing();
        }

        protected virtual void OnDisappearing()
        {
        }

        protected static async Task<INotificationResult> ShowToastNotificationAsync(string title, string description, DateTime? delayUntil = null)
        {
            IToastNotificator toastNotificator = DependencyService.Get<IToastNotificator>();
            INotificationOptions options = new NotificationOptions()
            {
                Title = title,
                Description = description,
                ClearFromHistory = true,
                DelayUntil = delayUntil
            };

            return await toastNotificator.Notify(options);
        }
        protected IMobileClientService MobileClientService { get; }

        public class NotifyingResources
        {
            private readonly ResourceManager _resourceManager;

            public NotifyingResources(ResourceManager resourceManager)
            {
                _resourceManager = resourceManager;
            }

            /// <summary>
            /// A missing key yields the key wrapped in question marks, so "Save" becomes "?Save?"
            /// instead of null.
            /// </summary>
            public string this[string key] => _resourceManager.GetString(key) ?? '?' + key + '?';
        }

        public void AdaptLayout(double width, double height)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Tablet:
                case TargetIdiom.Desktop:
                case TargetIdiom.TV:
                    // The comparison uses >=, so a square size counts as landscape; a 1024 by 768
                    // tablet gives TabletLandscape.
                    LayoutType = width >= height ? LayoutType.TabletLandscape : LayoutType.TabletPortrait;
                    break;
                case TargetIdiom.Phone:
                case TargetIdiom.Watch:
                case TargetIdiom.Unsupported:
                // Any idiom not listed falls back to the phone layouts.
                default:
                    LayoutType = width >= height ? LayoutType.PhoneLandscape : LayoutType.PhonePortrait;
                    break;
            };
        }

        public LayoutType LayoutType
        {
            get => _layoutType;
            private set
            {
                // Skipping equal values keeps repeated size events from raising notifications or
                // calling OnLayoutTypeChanged.
                if (_layoutType == value)
                {
                    return;
                }
                _layoutType = value;
                NotifyPropertyChanged();
                OnLayoutTypeChanged();
            }
        }

        protected virtual void OnLayoutTypeChanged()
        {
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged([CallerMemberName]string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// The lambda body must be a member access such as () =&gt; Title; any other expression
        /// makes the cast throw InvalidCastException.
        /// </summary>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property) =>
            NotifyPropertyChanged(((MemberExpression)property.Body).Member.Name);

        #endregion
    }
}
