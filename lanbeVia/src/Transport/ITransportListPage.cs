using lanbeVia.Common;

namespace lanbeVia.Transport
{
    /// <summary>
    /// Transport list page; its navigation opens the accepted transport page.
    /// </summary>
    public interface ITransportListPage : ISessionViewModelPage
    {
    }
}
