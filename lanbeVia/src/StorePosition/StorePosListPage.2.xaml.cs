/*
 * Shows a list of store positions bound to a StorePosListViewModel, which the constructor creates
 * and which the ViewModel property reads and replaces through BindingContext. Tapping a list item
 * opens an EditStorePositionPage for that position. The settings route first checks the current
 * session, then runs an authentication step and pushes the resulting pages modally. The
 * quality-check route hands this page's view model to the new page as its forward target before
 * navigating.
 */
using System;
using System.Threading.Tasks;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Parsables;
using BRATEDOR.Stockyard.Common.Server;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lanbeVia.Article;
using lanbeVia.Authentication;
using lanbeVia.Common;
using lanbeVia.Constants;
using lanbeVia.Utilities;
using lanbeVia.Utilities.Extensions;

namespace lanbeVia.StorePosition
{
    [XamlCompilation ( XamlCompilationOptions.Compile )]
    public partial class StorePosListPage : BaseContentPage, IStorePosListPage, ISessionViewModelPage, IModalPage<IStorePosition>
    {
        #region C O N S T R U C T I O N

        /// <summary>
        /// Initializes a new instance of the <see cref="StorePosListPage"/> class.
        /// </summary>
        public StorePosListPage ()
        {
            InitializeComponent ();

            BindingContext = new StorePosListViewModel ();
        }

        #endregion //C O N S T R U C T I O N

        #region P R O P E R T I E S

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public StorePosListViewModel ViewModel
        {
            get
            {
                // The "as" cast yields null if BindingContext was set to an object of another
                // type.
                return BindingContext as StorePosListViewModel;
            }
            set
            {
                BindingContext = value;
            }
        }

        #endregion // P R O P E R T I E S

        #region M E T H O D S

        /// <summary>
        /// Opens the view store position  page.
        /// </summary>
        /// <param name="sp">sp.</param>
        public void OpenViewStorePosition ( IStorePosition sp )
        {
            EditStorePositionPage dlg=new EditStorePositionPage();
            // Data is loaded using the current session's server address and the tapped position's
            // id before the page is pushed.
            dlg.ViewModel.LoadData( SessionManager.Current.ServerAdress, sp.StorePositionId, false );
            // PushAsync is not awaited, so this method returns before navigation completes.
            Navigation.PushAsync( dlg );
        }

        /// <summary>
        /// Opens the settings page.
        /// </summary>
        public async void OpenSettingsPage ()
        {
            bool isValidSession = await SessionManager.Current.CheckSession ();

            // An invalid session ends the method with no navigation and no message.
            if ( isValidSession )
            {
                // The continuation is scheduled on the captured UI synchronization context so the
                // modal pushes run on the UI thread.
                Navigator.AuthenticationDialog ().AuthenticateAsync( "ConfirmStoreSelection" ).ContinueWith( pages =>
                {
                    if ( pages != null )
                    {
                        // Each page returned by authentication is pushed modally, in order,
                        // through the Navigator cast to INavigation.
                        foreach ( var page in pages.Result ) ((INavigation)Navigator).PushModalAsync( page );
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext () );
            }
        }

        /// <summary>
        /// Opens the article quality check page.
        /// </summary>
        public void OpenArticleQualityCheckPage ()
        {
            IArticleQualityCheckPage dlg = Navigator.ArticleQualityCheckDialog ();

            IForwardable forwardableViewModel = dlg.ViewModel as IForwardable;
            // The forward target is set only when the dialog's view model implements IForwardable;
            // otherwise the page opens without it.
            if ( forwardableViewModel != null ) forwardableViewModel.ForwardTo = ViewModel;
            
            Navigation.PushAsync( dlg as Page );
        }
        #endregion // M E T H O D S

        #region E V E N T S

        void _storePosList_ItemTapped ( object sender, ItemTappedEventArgs e )
        {
            // The cast throws if the tapped item is not an IStorePosition.
            IStorePosition sp = (IStorePosition) e.Item;

            this.OpenViewStorePosition( sp );
        }
        #endregion
    }
}
