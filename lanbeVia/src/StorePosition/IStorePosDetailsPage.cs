using lanbeVia.Common;

namespace lanbeVia.StorePosition
{
    /// <summary>
    /// Store position details page behind its view model.
    /// </summary>
    public interface IStorePosDetailsPage : ISessionViewModelPage
    {
    }
}
