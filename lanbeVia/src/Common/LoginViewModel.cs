/*
 * Backs a modal login form: the user name and password it holds are passed to the mobile client
 * service to start a session. Success closes the modal page, while a false result or an exception
 * sets a login-failed error. Initialize must be called with the page before login or cancel runs,
 * because both pop that page's modal stack.
 */
using System;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using System.Threading.Tasks;
using BRATEDOR.Stockyard.Common;
using Xamarin.Forms;

using lanbeVia.Properties;

namespace lanbeVia.Common
{
    public class LoginViewModel : BaseViewModel
    {
        public ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();

        public LoginViewModel()
        {
            ErrorInfo.Reset();

            LoginCommand = new RelayAsyncCommand((_) => LoginAsync(), (_) => CanLogin);
            CancelCommand = new RelayAsyncCommand((_) => CancelAsync(), (_) => CanCancel);
        }

        public void Initialize(ISessionViewModelPage parentPage)
        {
            ParentSessionPage = parentPage;
        }

        public ISessionViewModelPage ParentSessionPage { get; private set; }

        public string User
        {
            get => _user;
            set
            {
                if (_user == value) return;
                _user = value;
                NotifyPropertyChanged();
                // Re-evaluates command availability so LoginCommand's CanLogin reflects the new
                // user name.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _user;

        public string Password
        {
            get => _password;
            set
            {
                if (_password == value) return;
                _password = value;
                NotifyPropertyChanged();
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _password;

        public IAsyncCommand LoginCommand { get; }

        /// <summary>
        /// The password may be empty; only a user name is required to enable login.
        /// </summary>
        private bool CanLogin => !string.IsNullOrEmpty(User);

        public async Task LoginAsync()
        {
            try
            {
                // Clears the previous failure so a retry does not keep showing a stale message.
                ErrorInfo.Reset();

                if (await MobileClientService.InitiateSessionAsync(User, Password))
                    await ParentSessionPage.Navigation.PopModalAsync();
                else
                    ErrorInfo.Set(() => Properties.Resources.LoginFailed);
            }
            catch (Exception ex)
            {
                // An exception shows the same message as a rejected login, with the exception
                // attached.
                ErrorInfo.Set(() => Properties.Resources.LoginFailed, ex);
            }
        }

        public IAsyncCommand CancelCommand { get; }

        private bool CanCancel => true;

        public async Task CancelAsync()
        {
            await ParentSessionPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Read live from the service, so it reflects the token state after the dialog closes.
        /// </summary>
        public bool Result => MobileClientService.IsSessionTokenValid;
    }
}
