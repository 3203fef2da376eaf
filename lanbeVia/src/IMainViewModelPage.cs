/*
 * Main page contract: navigation plus a call to reset scan input.
 */
using lanbeVia.Common;

namespace lanbeVia
{
    public interface IMainViewModelPage : ISessionViewModelPage
    {
        void ResetScanInput();
    }
}
