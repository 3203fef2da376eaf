/*
 * A Xamarin.Forms login page whose setup is handed to a view model, which moves focus from user to
 * password field and reports the view model's result as its modal result.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseContentPage, ISessionViewModelPage, IModalPage<bool>
    {
        public LoginPage()
        {
            // Must run before the handlers below, because it creates _txtUser and _txtPassword
            // from the XAML.
            InitializeComponent();
            LoginViewModel.Initialize(this );
            
            Appearing += (s, e) => _txtUser.Focus();
            _txtUser.Completed += (s, e) => _txtPassword.Focus();
        }
        
        /// <summary>
        /// Result reads through this cast, so it depends on the binding context being a
        /// LoginViewModel.
        /// </summary>
        LoginViewModel LoginViewModel => BindingContext as LoginViewModel;
        
        public bool Result => LoginViewModel.Result;
    }
}
