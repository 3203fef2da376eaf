/*
 * Converts a StorageResourceV1 record into an immutable IStoreResource with version 1. The public
 * constructor hands the record's fields to a protected constructor, which derived classes can also
 * call. That constructor sets Id from the resource id, Key from the short description, Description
 * from the description and IdentificationNumber from the identification number.
 */
using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class StoreResource : IStoreResource, IVersionedData
    {
        #region Constructor ---------------------------------------

        public StoreResource(StorageResourceV1 source)
            : this(
                  1,
                  source.ResourceId, source.ResGroupId,
                  source.ShortDescription, source.Description, source.IdentificationNr,
                  source.MaxLoadCapacity,
                  source.MinLengthCapacity, source.MaxLengthCapacity,
                  source.MinWidthCapacity, source.MaxWidthCapacity,
                  source.MinHeightCapacity, source.MaxHeightCapacity,
                  source.State.UnderlyingValue,
                  source.IsAutomatic, source.IsHandlingStoreCommiss)
        {
        }

        protected StoreResource(int version,
                                uint resourceId, ushort resGroupId,
                                string shortDescription, string description, string identificationNr,
                                double maxLoadCapacity,
                                double minLengthCapacity, double maxLengthCapacity,
                                double minWidthCapacity, double maxWidthCapacity,
                                double minHeightCapacity, double maxHeightCapacity,
                                ushort state,
                                bool isAutomatic, bool isHandlingStoreCommiss)
        {
            Version = version;

            // The cast is unchecked, so resource ids above int.MaxValue become negative.
            Id = (int)resourceId;
            // Unlike Store and StorePosition, Key is not derived from the id. It is the record's
            // short description as given, so it can be null or shared by several resources
            // whenever the records are.
            Key = shortDescription;
            Description = description;
            IdentificationNumber = identificationNr;
        }

        #endregion ------------------------------------------------

        #region IStoreResource Members ----------------------------

        /// <summary>
        /// Exposed only through the explicit IVersionedData member below.
        /// </summary>
        private int Version { get; }

        int IVersionedData.Version => Version;

        public int Id { get; }

        public string Key { get; }

        public string Description { get; }

        public string IdentificationNumber { get; }

        #endregion ------------------------------------------------
    }
}
