/*
 * Shows store positions in a list page whose view model is whatever BindingContext holds. The
 * constructor hands the page, an optional preselected store id and optional marking texts to that
 * view model. Item taps are forwarded to it, and the selected store id and chosen position are
 * read back from it.
 */
using System;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lanbeVia.Common;
using lanbeVia.Properties;

namespace lanbeVia.StorePosition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePosListPage : BaseContentPage, IStorePosListPage, ISessionViewModelPage, IModalPage<IStorePosition>
    {
        public StorePosListPage(StorePosListViewType type, int? selectedStoreId = null, string[]? markByTextList = null)
        {
            InitializeComponent();
            Type = type;
            // This call relies on InitializeComponent having already filled BindingContext, since
            // the view model is read from there.
            StorePosListViewModel.Initialize(this, selectedStoreId, markByTextList);
        }

        public StorePosListViewType Type { get; }

        private StorePosListViewModel? StorePosListViewModel => BindingContext as StorePosListViewModel;

        private void _storePosList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // An item that is not an IStorePositionWithPackages is passed on as null by the
            // as-cast.
            StorePosListViewModel!.CommandOnItemTap(e.Item as IStorePositionWithPackages);
        }

        public int? SelectedStoreId => StorePosListViewModel!.SelectedStore?.Id;

        public IStorePosition? Result => StorePosListViewModel!.Result;

        private static string PackageCountText(int packageCount)
        {
            // A count of zero gets its own message, and any other count, such as 3, is inserted
            // into the PackageCountOnStorePos format string.
            if (packageCount == 0)
            {
                return Properties.Resources.NoPackageOnStorePos;
            }

            return string.Format(Properties.Resources.PackageCountOnStorePos, packageCount);
        }
    }
}
