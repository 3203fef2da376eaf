/*
 * Pairs an article with two quantities and three boolean flags as an immutable data contract,
 * which the serializer fills through the private setters.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class ArticleAssignV1
    {
        /// <summary>
        /// Stores the article reference as passed, without copying it or checking for null. Amount
        /// and AvailableAmount are kept separately, and no rule here ties one to the other.
        /// </summary>
        public ArticleAssignV1(ArticleV1 article, double amount, double availableAmount,
            bool isSingleArticle, bool isCarrierArticle, bool isMainArticle)
        {
            Article = article;
            Amount = amount;
            AvailableAmount = availableAmount;
            IsSingleArticle = isSingleArticle;
            IsCarrierArticle = isCarrierArticle;
            IsMainArticle = isMainArticle;
        }

        [DataMember]
        public ArticleV1 Article { get; private set; }
        [DataMember]
        public double Amount { get; private set; }
        [DataMember]
        public double AvailableAmount { get; private set; }
        [DataMember]
        public bool IsSingleArticle { get; private set; }
        [DataMember]
        public bool IsCarrierArticle { get; private set; }
        [DataMember]
        public bool IsMainArticle { get; private set; }
    }
}
