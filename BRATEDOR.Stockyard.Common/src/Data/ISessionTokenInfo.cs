/*
 * Session token information exposed to the app, holding the user name.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface ISessionTokenInfo
    {
        string UserName { get; }
    }
}
