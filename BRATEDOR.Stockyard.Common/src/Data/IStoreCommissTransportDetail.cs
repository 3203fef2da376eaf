/*
 * Store commission transport extended with article and package details and a settable operation
 * state.
 */
using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStoreCommissTransportDetail : IStoreCommissTransport
    {
        IArticleInfo ArticleInfo { get; }
        IPackage Package { get; }
        
        OperationState OperationState { get; set; }
    }
}
