using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using lanbeVia.Properties;
using lanbeVia.Settings;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;

using System.Windows.Input;

namespace lanbeVia.Common
{
    /// <summary>
    /// Session aware view model
    /// </summary>
    public abstract class SessionViewModel : BaseViewModel
    {
        #region Construction

        /// <summary>
        /// Logout and error-detail commands are synchronous RelayCommands; settings and login run
        /// asynchronously.
        /// </summary>
        public SessionViewModel()
        {
            OpenSettingsCommand = new RelayAsyncCommand((_) => OpenSettingsAsync(), (_) => CanOpenSettings);
            LoginCommand = new RelayAsyncCommand((_) => LoginAsync(), (_) => CanLogin);
            LogoutCommand = new RelayCommand((_) => Logout(), (_) => CanLogout, false);
            ShowErrorDetailsCommand = new RelayCommand<ErrorSituationInfo>((e) => ShowErrorDetails(e), (e) => CanShowErrorDetails(e), false);
        }

        #endregion

        #region Navigation and validation

        /// <summary>
        /// ParentSessionPage must be set before the check, because a failed check closes or
        /// navigates from that page.
        /// </summary>
        public async Task InitializeWithValidationAsync(ISessionViewModelPage parentPage)
        {
            Initialize(parentPage);

            await CheckIsSessionValid();
        }

        /// <summary>
        /// Initialize view model with parent page. Must be called when page is pushed.
        /// </summary>
        public void Initialize(ISessionViewModelPage parentPage)
        {
            ParentSessionPage = parentPage;
        }

        /// <summary>
        /// Binds to parent page that uses this view model. To close page use PopModalAsync for modal pages and
        /// PopAsync for regular pages.
        /// </summary>
        public ISessionViewModelPage ParentSessionPage { get; private set; }

        /// <summary>
        /// Error information shown by the view
        /// </summary>
        public abstract ErrorSituationInfo ErrorInfo { get; }

        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();
            // ErrorInfo produces its message through a resource delegate, so raising a change
            // makes the view re-read it in the new language.
            NotifyPropertyChanged(nameof(ErrorInfo)); // update detailed message on culture change
        }

        /// <summary>
        /// Async void, so the finally block runs after the awaited check and updates
        /// login-dependent bindings even when validation is skipped or throws.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                if (!IsSessionValidationOnStart)
                    return; // nothing to do else

                await CheckIsSessionValid();
            }
            finally
            {
                IsLoggedInChanged();
            }
        }

        /// <summary>
        /// Returns true after close was called
        /// </summary>
        protected bool IsClosing { get; private set; }

        /// <summary>
        /// Call to close the view page
        /// </summary>
        protected async Task CloseAsync()
        {
            try
            {
                // Set while popping so CheckIsSessionValid ignores a re-entry, for example
                // OnAppearing firing during the close.
                IsClosing = true;

                // A modal page has to be removed with PopModalAsync; a page on the normal stack
                // uses PopAsync.
                if (ParentSessionPage.Navigation.ModalStack.Contains((Page)ParentSessionPage))
                    await ParentSessionPage.Navigation.PopModalAsync();
                else
                    await ParentSessionPage.Navigation.PopAsync();
            }
            finally
            {
                IsClosing = false;
            }
        }

        /// <summary>
        /// A failed session check, including a cancelled login, closes the page instead of showing
        /// data without a session.
        /// </summary>
        private async Task CheckIsSessionValid()
        {
            // already validating or closing page? the do nothing and stay on current page
            if (IsSessionValidating || IsClosing)
                return;

            if (!await IsSessionValidCheckAsync())
                await CloseAsync();
            else
                OnSessionValidationDone();
        }

        /// <summary>
        /// Called after session was checked to be valid on Session start validation
        /// </summary>
        protected virtual void OnSessionValidationDone() { }

        /// <summary>
        /// Returns true if the session is valid. A check that is already running is reused.
        /// </summary>
        protected async Task<bool> IsSessionValidAsync()
        {
            // Shares one running check among concurrent callers; the field is cleared in the
            // finally of the check, so a later call starts a new check.
            if (_isSessionValidCheckTask == null)
                _isSessionValidCheckTask = IsSessionValidCheckAsync();

            return await _isSessionValidCheckTask;
        }

        private Task<bool> _isSessionValidCheckTask;

        /// <summary>
        /// Without a local token the user is asked to log in; with a token the server keep-alive
        /// decides.
        /// </summary>
        private async Task<bool> IsSessionValidCheckAsync()
        {
            try
            {
                IsSessionValidating = true;

                // not valid --> login
                // sign off might not works properly, because user might be sign in, but local client token not secure
                if (!MobileClientService.IsSessionTokenValid)
                    return await LoginWithModalView();

                // already logged in --> check if still valid ... login with modal dialog if this is not the case (and return result)
                try
                {
                    // return valid only if keep alive worked
                    if (!(await MobileClientService.KeepSessionAliveAsync()))
                    {
                        // helps if underlaying service has invalid information
                        MobileClientService.ResetSession();

                        // A login dialog is shown; if the login fails, the caller closes the
                        // page.
                        return await LoginWithModalView(); // renewed login attempt (close if login failed) 
                    }
                }
                catch (Exception ex)
                {
                    // A keep-alive error counts as an invalid session, but the session is not
                    // reset here.
                    return false;
                }

                return true;
            }
            finally
            {
                IsSessionValidating = false;
                // Clearing the cached task lets the next IsSessionValidAsync start a fresh check.
                _isSessionValidCheckTask = null;
                // Token state may have changed through login or reset, so IsLoggedIn, LogoutTitle
                // and CanExecute are refreshed.
                IsLoggedInChanged();
            }
        }

        #endregion

        #region Session handling and login button

        /// <summary>
        /// Returns true if first session and session revalidation check is running
        /// </summary>
        public bool IsSessionValidating
        {
            get => _isSessionValidating;
            private set
            {
                if (_isSessionValidating == value) return;
                _isSessionValidating = value;
                NotifyPropertyChanged(nameof(IsSessionValidating));
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _isSessionValidating = false;

        /// <summary>
        /// Returns true if current session is still valid
        /// </summary>
        public bool IsLoggedIn => MobileClientService.IsSessionTokenValid;

        /// <summary>
        /// Update IsLoggedIn binding and relevant commands
        /// </summary>
        private void IsLoggedInChanged()
        {
            NotifyPropertyChanged(nameof(IsLoggedIn));
            NotifyPropertyChanged(nameof(LogoutTitle));

            BaseCommand.InvalidateCanExecuteChanged();
        }

        /// <summary>
        /// Opens modal dialog for login and returns login result
        /// </summary>
        private async Task<bool> LoginWithModalView()
        {
            try
            {
                // Waits until the login page is closed and returns its bool result.
                return await ParentSessionPage.Navigation.ShowModalPage<LoginPage, bool>(new LoginPage());
            }
            finally
            {
                IsLoggedInChanged();
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Returns true if validation starts on page load / constructor
        /// </summary>
        protected abstract bool IsSessionValidationOnStart { get; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value) return;
                _isRefreshing = value;
                NotifyPropertyChanged(nameof(IsRefreshing));
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _isRefreshing = false;

        /// <summary>
        /// Returns true to allow server type to be changed within settings
        /// </summary>
        protected virtual bool AllowChangeServerTypeInSettings => false;

        public IAsyncCommand OpenSettingsCommand { get; }

        private bool CanOpenSettings => true;

        public async Task OpenSettingsAsync()
        {
            try
            {
                await ParentSessionPage.Navigation.PushAsync(new SettingsPage(AllowChangeServerTypeInSettings));
            }
            catch (Exception ex)
            {
                // Null-conditional because ErrorInfo comes from the derived class.
                ErrorInfo?.Set(() => Properties.Resources.MainErrorOpeningSetting, ex);
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand LoginCommand { get; }

        /// <summary>
        /// Disabled while logged in; LoginAsync checks the state again because it is public and
        /// callable directly.
        /// </summary>
        private bool CanLogin => !IsLoggedIn;

        public async Task LoginAsync()
        {
            try
            {
                if (!IsLoggedIn)
                    await LoginWithModalView();
            }
            catch (Exception ex)
            {
                // Unlike LoginWithModalView, this path catches failures and shows them instead of
                // rethrowing.
                ErrorInfo.Set(() => Properties.Resources.MainErrorLogin, ex);
            }
        }

        /// <summary>
        /// Returns title for logout button depending on login state
        /// </summary>
        public string LogoutTitle => IsLoggedIn ? (MobileClientService.GetSessionTokenInfo()?.UserName + " - " + Resources.LogoutTitle)
           : Resources.LogoutTitle;

        public ICommand LogoutCommand { get; }

        private bool CanLogout => IsLoggedIn;

        public void Logout()
        {
            try
            {
                if (IsLoggedIn)
                    MobileClientService.ResetSession();

                // Runs even when already logged out so the bindings match the actual token state.
                IsLoggedInChanged();
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Properties.Resources.MainErrorLogout, ex);
            }
        }

        public ICommand ShowErrorDetailsCommand { get; }

        /// <summary>
        /// Enabled only for a non-null error that carries detail.
        /// </summary>
        private bool CanShowErrorDetails(ErrorSituationInfo error) => error?.IsDetail ?? false;

        private void ShowErrorDetails(ErrorSituationInfo error)
        {
            try
            {
                // Not awaited, so the catch only sees exceptions thrown synchronously by the push.
                ParentSessionPage.Navigation.PushAsync(new ErrorDetailsPage(error));
            }
            catch (Exception ex)
            {

            }
        }

        #endregion
    }
}
