using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

using BRATEDOR.BELRAVEL.Common.Client.Enum;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class ArticleProductInfo : ArticleInfoBase, IArticleProductInfo, IVersionedData
    {
        #region Constructor ---------------------------------------

        /// <summary>
        /// Maps a service article to a version 1 model: the article id is the key and the short
        /// description the description. The record carries neither a state nor sizes, so both
        /// report invalid.
        /// </summary>
        public ArticleProductInfo(ArticleV1 source)
            : this(
                  1,
                  source.Id, source.ArticleId, source.ShortDescription,
                  source.PackageId,
                  source.ElectronicId, source.ElectronicIdExtern)
        {
        }

        private ArticleProductInfo(int version, int id, string key, string description,
                                   uint packageId,
                                   string electronicId, string electronicIdExtern)
        {
            Version = version;
            Id = id;
            Key = key;
            Description = description;
            // The unsigned id is cast unchecked, as in Package.
            PackageId = (int)packageId;
            ElectronicId = electronicId;
            ElectronicIdExtern = electronicIdExtern;

            State = new ArticleProductState(0, false, ArticleProductStateHandler.DefaultV1);
            IsMesElementValid = false;
            MesElementKey = "";
            IsSizeValid = false;
        }

        #endregion ------------------------------------------------

        #region IArticleProductInfo Members -----------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        public override int Id { get; }

        public override string Key { get; }

        public override string Description { get; }

        public override int PackageId { get; }

        public ArticleProductState State { get; }

        public bool IsMesElementValid { get; }

        public string MesElementKey { get; }

        public bool IsSizeValid { get; }

        public double Length { get; }

        public double Width { get; }

        public double Height { get; }

        #endregion ------------------------------------------------

        /// <summary>
        /// The article's own code and the external one (e.g. of a supplier's label).
        /// </summary>
        public string ElectronicId { get; }

        public string ElectronicIdExtern { get; }

        public override string ToString()
        {
            return $"{Id}: {Key}";
        }
    }
}
