/*
 * Shows an article list whose behaviour lives in an ArticleListViewModel read from BindingContext;
 * the page forwards item taps and finished scans to it. The three public constructors all funnel
 * into one private constructor, which builds the XAML, sets the row template and list type, calls
 * ArticleListViewModel.Initialize with an optional store or store position, and limits the scanner
 * to the view model's valid ID types.
 */
using System;
using lanbeVia.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lanbeVia.ScanInput;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

namespace lanbeVia.Article
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleListPage : BaseContentPage, IArticleListPage, ISessionViewModelPage
    {
        public ArticleListPage(ArticleListViewType type)
            : this(type, null, null)
        {
        }

        public ArticleListPage(ArticleListViewType type, IStore store)
            : this(type, store, null)
        {
        }

        public ArticleListPage(ArticleListViewType type, IStorePosition storePosition)
            : this(type, null, storePosition)
        {
        }

        private ArticleListPage(ArticleListViewType type, IStore store, IStorePosition storePosition)
        {
            InitializeComponent();
            // The rows come from LoadDataTemplate: the XAML templates bind an article type that
            // exists nowhere, while these bind the list's hold, reset and scrap commands.
            _articleList.ItemTemplate = LoadDataTemplate();
            // Type is set before Initialize receives this page, so it is already available then.
            Type = type;
 
            ArticleListViewModel.Initialize(this, store, storePosition);
            _scanInput.SetValidTypes(ArticleListViewModel.GetValidArticleListElectronicIdTypes(), false);
        }

        public ArticleListViewType Type { get; }

        /// <summary>
        /// The as cast yields null whenever BindingContext holds any other type.
        /// </summary>
        private ArticleListViewModel ArticleListViewModel => BindingContext as ArticleListViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with OnDisappearing, so the scanner listens only while the page is visible.
            _scanInput.ActivateScanner();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _scanInput.DeactivateScanner();
        }

        private void _articleList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items that are not IArticleInfo reach the view model as null.
            ArticleListViewModel.CommandOnItemTap(e.Item as IArticleInfo);
        }

        public void ResetScanInput()
        {
            _scanInput.Reset();
        }

        private void _scanInput_ScancodeInputDone(object sender, ScanInputView.ScancodeInputDoneEventArgs e)
        {
            // Invalid scans are forwarded as well, flagged by e.IsValid.
            ArticleListViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
        }
    }
}
