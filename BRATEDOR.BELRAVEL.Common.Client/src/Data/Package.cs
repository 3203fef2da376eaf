/*
 * Builds an immutable client-side package from service contract records: either a full PackageV1,
 * or a StorePackageShortV1 that supplies only id and description. Both public constructors fix the
 * version at 1 and chain to one protected constructor, which PackageDetail also uses. That
 * constructor derives Key from the id. It prefers the measured dimensions and weight over the
 * nominal ones whenever the measured values are not zero.
 */
using System;

using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

using BRATEDOR.Common.Math;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class Package : IPackage, IVersionedData
    {
        #region Constructor -----------------------------------

        public Package(PackageV1 source)
            : this(
                  1,
                  source.PackageId, source.Description,
                  source.Length, source.Width, source.Height, source.Weight,
                  source.RealLength, source.RealWidth, source.RealHeight, source.RealWeight,
                  source.State.UnderlyingValue,
                  source.ElectronicId)
        {
        }

        /// <summary>
        /// The short record carries no sizes, so every dimension and the weight are passed as zero.
        /// The real values then count as zero, and the zero nominal values are kept, leaving
        /// Length, Width, Height and Weight at 0.
        /// </summary>
        public Package(StorePackageShortV1 source)
            : this(
                  1,
                  source.PackageId, source.Description,
                  0, 0, 0, 0,
                  0, 0, 0, 0,
                  0,
                  "")
        {
        }

        protected Package(int version, uint packageId, string description,
                          double length, double width, double height, double weight,
                          double realLength, double realWidth, double realHeight, double realWeight,
                          ushort state,
                          string electronicId)
        {
            this.Version = version;
            // The cast is unchecked by default, so an id above int.MaxValue turns negative; for
            // example 4294967295 gives -1.
            this.Id = (int)packageId;
            // For example, id 42 gives "#42". Store builds its Key without the '#'.
            this.Key = $"#{packageId}";
            this.Description = description;
            
            // The three real dimensions are treated as one set, compared with MathTool.EqualsCoord
            // rather than ==. Real 0/0/0 with nominal 1200/800/1000 keeps 1200/800/1000. Real
            // 1210/0/0 takes all three real values, so Width and Height become 0.
            if (MathTool.EqualsCoord(realLength, 0.0) &&
                MathTool.EqualsCoord(realWidth, 0.0) &&
                MathTool.EqualsCoord(realHeight, 0.0))
            {
                this.Length = length;
                this.Width = width;
                this.Height = height;
            }
            else
            {
                this.Length = realLength;
                this.Width = realWidth;
                this.Height = realHeight;
            }

            // Weight is chosen on its own, independent of the dimension choice: real weight 0 with
            // nominal 500 gives 500.
            this.Weight = MathTool.EqualsCoord(realWeight, 0.0) ? weight : realWeight;
        }

        #endregion ---------------------------------------------------------

        #region IPackage Members -------------------------------------------

        /// <summary>
        /// Reachable only through a cast to IVersionedData, because the interface member is
        /// implemented explicitly.
        /// </summary>
        private int Version { get; }

        int IVersionedData.Version => this.Version;

        public int Id { get; }
        public string Key { get; }

        public string Description { get; }

        public double Length { get; }

        public double Width { get; }

        public double Height { get; }

        public double Weight { get; }

        #endregion ---------------------------------------------------------
    }
}
