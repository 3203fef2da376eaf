/*
 * Bundles a store commission, its transport, an article and a package into one data contract; the
 * constructor stores each reference as given, including null, without checking that their ids
 * agree.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class TransportDetailV1
    {
        public TransportDetailV1(StoreCommissV1 storeCommiss, TransportV1 transport, ArticleV1 article, PackageV1 package)
        {
            StoreCommiss = storeCommiss;
            Transport = transport;
            Article = article;
            Package = package;
        }

        [DataMember]
        public StoreCommissV1 StoreCommiss { get; private set; }

        [DataMember]
        public TransportV1 Transport { get; private set; }

        [DataMember]
        public ArticleV1 Article { get; private set; }

        [DataMember]
        public PackageV1 Package { get; private set; }
    }
}
