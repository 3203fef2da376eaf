/*
 * Wraps one of five versions of a package record from the service as an unchanging client package
 * and records which version it came from. Each versioned constructor maps its fields to the
 * protected constructor. Version 2, for the Freeslot client only, and versions 3 to 5 also fill a
 * list of texts that IsMarked compares with search terms.
 */
using System.Linq;
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.PPS.ServiceContract.Enum;
using BRATEDOR.Stockyard.Common.Data;
using PackageV1 = BRATEDOR.PPS.ServiceContract.Data.PackageV1;
using PackageV2 = BRATEDOR.PPS.ServiceContract.Data.PackageV2;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class Package : IPackage, IVersionedData
    {
        #region Constructor

        /// <summary>
        /// Version 1 has no key or store position, so the key is "#" plus the id, such as "#42",
        /// and the position id is 0.
        /// </summary>
        public Package(PackageV1 source)
            : this(1, source.Id, $"#{source.Id}", source.Description, 0, source.Length, source.Width, source.Height, source.Weight)
        {
        }

        public Package(PackageV2 source)
            : this(2, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight)
        {
            if (Services.MobileClientService.ActiveClient == PpsClient.Freeslot)
            {
                // The mark texts are the distinct Auftrag values of the package's elements. For
                // other clients the list stays null, so the package is never marked.
                this.TextForMarkList = source.Elements.Select(e => e.Auftrag).Distinct().ToArray();
            }
        }

        public Package(BRATEDOR.PPS.ServiceContract.Data.PackageV3 source)
            : this(3, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight)
        {
            this.TextForMarkList = source.TextForMarkList;
        }

        public Package(BRATEDOR.PPS.ServiceContract.Data.PackageV4 source)
            : this(4, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight)
        {
            this.TextForMarkList = source.TextForMarkList;
        }

        public Package(BRATEDOR.PPS.ServiceContract.Data.PackageV5 source)
            : this(5, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight)
        {
            this.TextForMarkList = source.TextForMarkList;
        }


        /// <summary>
        /// PackageDetail builds its instances through this constructor, so they leave
        /// TextForMarkList null and IsMarked returns false for them.
        /// </summary>
        protected Package(int version, int id, string key, string description, int storePositionId, double length, double width, double height, double weight)
        {
            this.Version = version;
            this.Id = id;
            this.Key = key;
            this.Description = description;
            this.StorePositionId = storePositionId;
            this.Length = length;
            this.Width = width;
            this.Height = height;
            this.Weight = weight;
        }

        #endregion

        #region IVersionedData
        private int Version { get; }
        int IVersionedData.Version => this.Version;
        #endregion

        #region Properties

        public int Id { get; }
        public string Key { get; }
        public string Description { get; }
        public int StorePositionId { get;  }
        public double Length { get; }
        public double Width { get; }
        public double Height { get;  }
        public double Weight { get;  }

        internal string[] TextForMarkList { get; }
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Returns true when the two lists share at least one string, compared with ordinal
        /// equality; ["A1","B2"] and ["B2"] give true. A null on either side gives false.
        /// </summary>
        internal bool IsMarked(string[] markByTextList)
        {
            if (this.TextForMarkList == null || markByTextList == null)
            {
                return false;
            }

            return this.TextForMarkList.Intersect(markByTextList).Any();
        }
        #endregion
    }
}
