using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using lanbeVia.Common;
using lanbeVia.Loading;
using lanbeVia.Login;
using BRATEDOR.Stockyard.Common.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Size = Xamarin.Forms.Size;

namespace lanbeVia.StorePosition
{
    /// <summary>
    ///     A page displaying a list of store positions.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePosListPage : BaseContentPage, IStorePosListPage, ISessionViewModelPage, IModalPage<IStorePosition>
    {
    }
}
