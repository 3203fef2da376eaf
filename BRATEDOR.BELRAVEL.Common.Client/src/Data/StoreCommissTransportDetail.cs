/*
 * Joins the article and package of a TransportDetailV1 record to a StoreCommiss and an optional
 * Transport, both of which go to the StoreCommissTransport base. The class also holds an
 * OperationState whose setter raises change notification. The public constructor builds every part
 * from the record with version 1. It passes getStorePositionCallback on to the StoreCommiss and
 * Transport constructors and never calls it itself.
 */
using System;
using System.Threading.Tasks;

using BRATEDOR.Common;

using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class StoreCommissTransportDetail : StoreCommissTransport, IStoreCommissTransportDetail
    {
        #region Constructors ---------------------------------------

        /// <summary>
        /// A null Transport in the record stays null. StoreCommiss, Article and Package are always
        /// built, whatever the record contains.
        /// </summary>
        public StoreCommissTransportDetail(TransportDetailV1 source, Func<int, Task<IStorePosition>> getStorePositionCallback)
            : this(1,
                   new StoreCommiss(source.StoreCommiss, getStorePositionCallback),
                   source.Transport != null ? new Transport(source.Transport, getStorePositionCallback) : null,
                   new ArticleProductInfo(source.Article),
                   new Package(source.Package)
                   )
        {
        }

        private StoreCommissTransportDetail(int version,
                                            StoreCommiss storeCommiss,
                                            Transport transport,
                                            ArticleProductInfo article,
                                            Package package)
            : base(version, storeCommiss, transport)
        {
            this.ArticleInfo = article;
            this.Package = package;
        }

        #endregion -------------------------------------------------

        #region IStoreCommissTransportDetail Member ----------------

        /// <summary>
        /// The explicit interface members return the same objects as the concrete-typed properties,
        /// so code that uses the class directly gets ArticleProductInfo and Package without
        /// casting.
        /// </summary>
        IArticleInfo IStoreCommissTransportDetail.ArticleInfo => this.ArticleInfo;

        IPackage IStoreCommissTransportDetail.Package => this.Package;

        public ArticleProductInfo ArticleInfo { get; }

        public Package Package { get; }

        /// <summary>
        /// Hidden in the debugger so that only the OperationState property appears there.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private OperationState _operationState;
        public OperationState OperationState
        {
            get => _operationState;
            set
            {
                // Assigning the current value returns early, so no PropertyChanged notification is
                // raised for a value that has not changed.
                if (_operationState == value) return;

                _operationState = value;
                this.NotifyPropertyChanged(nameof(OperationState));
            }
        }

        #endregion ------------------------------------------------
    }
}
