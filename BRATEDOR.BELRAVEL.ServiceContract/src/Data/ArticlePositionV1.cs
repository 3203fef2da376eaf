/*
 * Links an article to a StorePosition_Id as an immutable data contract. The constructor only
 * stores both values and checks neither.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class ArticlePositionV1
    {
        public ArticlePositionV1(ArticleV1 article, int storePosition_Id)
        {
            Article = article;
            StorePosition_Id = storePosition_Id;
        }

        [DataMember]
        public ArticleV1 Article { get; private set; }
        [DataMember]
        public int StorePosition_Id { get; private set; }
    }
}
