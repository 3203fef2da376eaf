/*
 * Drives an article search screen: the search text goes to the mobile client service, the found
 * articles fill a read-only bound list, and a count label appears when the server returns only
 * part of the matches. Initialize must be called with the parent page and the starting text; it
 * enables search and runs the first query. Later reappearances of the page run the query again.
 * Every search start (command, refresh, clearing the text, reappearing) goes through
 * InitializeSearchResultAsync, where a version counter lets only the newest call touch results,
 * errors and loading flags. Tapping an item stores its article info in Result and closes;
 * cancelling clears Result and closes.
 */
using lanbeVia.Common;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lanbeVia.Article
{
    public class SearchArticleViewModel : SessionViewModel
    {
        public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();

        #region Initializing

        /// <summary>
        /// _isInitialized becomes true only after Initialize's first search finishes, and
        /// _isAppeared after the first OnAppearing; both must hold before a reappearance reruns the
        /// search.
        /// </summary>
        private bool _isInitialized;
        private bool _isAppeared;

        public SearchArticleViewModel()
        {
            // Bindings get a read-only view, and only the search routine changes InnerArticles.
            Articles = new ReadOnlyObservableCollection<IArticleInfoPosition>(InnerArticles);
            ErrorInfo.Init(ShowErrorDetailsCommand);

            // The can-execute predicates read IsLoadingData, whose setter calls
            // BaseCommand.InvalidateCanExecuteChanged so they are re-queried when loading starts
            // or ends.
            RefreshCommand = new RelayAsyncCommand(_ => RefreshAsync(), _ => CanRefresh);
            PerformSearchCommand = new RelayAsyncCommand<string>(PerformSearchAsync, CanPerformSearch);
            CancelAndCloseCommand = new RelayAsyncCommand(_ => CancelAndCloseAsync(), _ => CanCancelAndClose);
        }

        /// <summary>
        /// async void, so the caller continues before the first search finishes; _isInitialized
        /// marks its end.
        /// </summary>
        public async void Initialize(ISearchArticlePage parentPage, string searchText)
        {
            // ParentPage is set first because IsSearchEnabled, and so CanPerformSearch, needs it
            // to be non-null.
            ParentPage = parentPage;
            Initialize(parentPage);

            NotifyPropertyChanged(nameof(IsSearchEnabled));
            // If this sets an empty text, the setter starts its own search as well; the awaited
            // call below then takes a newer version, so the earlier run leaves the state alone.
            SearchText = searchText;

            await InitializeSearchResultAsync();
            _isInitialized = true;
        }
        #endregion Initializing

        #region Parent

        public ISearchArticlePage ParentPage { get; private set; }

        #endregion Parent

        #region Page life cycle support

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The first appearance only records itself, because Initialize already runs the first
            // search; each later appearance after initialization reruns it to refresh the results.
            if (_isInitialized && _isAppeared)
            {
                await InitializeSearchResultAsync().ConfigureAwait(true);
            }
            _isAppeared = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();
        }

        protected override bool IsSessionValidationOnStart => false;

        #endregion Page life cycle support

        #region Loading data

        private bool _isLoadingData;

        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set
            {
                if (_isLoadingData == value)
                {
                    return;
                }
                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
                NotifyPropertyChanged(nameof(IsResultCountTextValid));
                // Command availability depends on this flag, so all can-execute states are
                // re-queried.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }
        #endregion Loading data

        #region UI bindings

        private ObservableCollection<IArticleInfoPosition> InnerArticles { get; } = new ObservableCollection<IArticleInfoPosition>();
        public ReadOnlyObservableCollection<IArticleInfoPosition> Articles { get; }

        public bool IsSearchEnabled => ParentPage != null;

        private string _searchText;

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText == value)
                {
                    return;
                }
                _searchText = value;

                // Clearing the text empties the results at once; non-empty text is searched only
                // when a command runs.
                if (string.IsNullOrEmpty(value))
                {
                    InitializeSearchResult();
                }

                NotifyPropertyChanged(nameof(SearchText));
            }
        }

        public bool IsSearchActive => !string.IsNullOrEmpty(SearchText);

        #region PerformSearchCommand

        public IAsyncCommand PerformSearchCommand { get; }

        private bool CanPerformSearch(string searchText) => !IsLoadingData && IsSearchEnabled;

        private async Task PerformSearchAsync(string searchText)
        {
            await InitializeSearchResultAsync();
        }

        #endregion PerformSearchCommand

        /// <summary>
        /// Fire-and-forget wrapper that lets the synchronous property setter start the async
        /// routine.
        /// </summary>
        private async void InitializeSearchResult()
        {
            await InitializeSearchResultAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Each search start increments this value, and a run whose number is no longer current
        /// discards its result, error and flag changes. Example: a search for "ab" takes version 4,
        /// then "abc" takes version 5. When the "ab" reply arrives, 4 != 5, so it is dropped and
        /// IsLoadingData stays true until version 5 ends.
        /// </summary>
        private int _searchVersion;

        private async Task InitializeSearchResultAsync()
        {
            var version = ++_searchVersion;
            try
            {
                // Old results, error and count are cleared before any early return, so an inactive
                // search leaves an empty list.
                ErrorInfo.Reset();
                InnerArticles.Clear();
                ResultCountText = "";

                if (!IsSearchActive)
                {
                    // The finally block still runs on this return and resets the loading flags.
                    return;
                }

                IsLoadingData = true;

                // ConfigureAwait(true) resumes on the captured context, where the bound collection
                // and the property notifications are updated.
                var searchResult = await MobileClientService.GetArticleSearchResultAsync(SearchText).ConfigureAwait(true);
                if (version != _searchVersion)
                {
                    return;
                }
                foreach (var article in searchResult.FoundArticles)
                {
                    InnerArticles.Add(article);
                }

                // Example: 20 returned out of 135 matches gives "20 of 135". When all matches are
                // returned, the text stays empty and IsResultCountTextValid stays false.
                if (!searchResult.AllArticlesInResult)
                {
                    ResultCountText = $@"{searchResult.FoundArticles.Count} of {searchResult.AllFoundArticlesCount}";
                }
            }
            catch (Exception exc)
            {
                if (version == _searchVersion)
                {
                    ErrorInfo.Set(() => Properties.Resources.ArticleListErrorLoading, exc);
                }
            }
            finally
            {
                // Only the newest run clears the flags, so an overtaken run cannot end the loading
                // state of the run still pending.
                if (version == _searchVersion)
                {
                    NotifyPropertyChanged(nameof(IsSearchActive));
                    IsLoadingData = false;
                    IsRefreshing = false;
                }
            }
        }

        /// <summary>
        /// True only when loading has ended and a partial-result count text is set.
        /// </summary>
        public bool IsResultCountTextValid => !IsLoadingData && !string.IsNullOrEmpty(ResultCountText);

        private string _resultCountText = "";

        public string ResultCountText
        {
            get => _resultCountText;
            private set
            {
                if (_resultCountText == value)
                {
                    return;
                }
                _resultCountText = value;
                NotifyPropertyChanged(nameof(ResultCountText));
                NotifyPropertyChanged(nameof(IsResultCountTextValid));
            }
        }

        #region CommandOnItemTap

        /// <summary>
        /// Null taps are ignored. Result is set before closing, so it is already in place when the
        /// page closes.
        /// </summary>
        public async void CommandOnItemTap(IArticleInfoPosition articleInfoPos)
        {
            if (articleInfoPos is null)
            {
                return;
            }
            Result = articleInfoPos.ArticleInfo;
            await CloseAsync().ConfigureAwait(true);
        }
        #endregion CommandOnItemTap

        /// <summary>
        /// The chosen article info; it stays null until an item is tapped and is reset by cancel.
        /// </summary>
        public IArticleInfo Result { get; private set; }

        #region RefreshCommand

        public IAsyncCommand RefreshCommand { get; }

        private bool CanRefresh => !IsLoadingData;

        public async Task RefreshAsync()
        {
            await InitializeSearchResultAsync();
        }
        #endregion RefreshCommand

        #region CancelCommand

        public IAsyncCommand CancelAndCloseCommand { get; }

        private bool CanCancelAndClose => true;

        private async Task CancelAndCloseAsync()
        {
            // Clearing Result means a cancel leaves no selection behind.
            Result = null;
            await CloseAsync().ConfigureAwait(true);
        }
        #endregion CancelCommand

        #endregion UI bindings
    }
}
