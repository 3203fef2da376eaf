/*
 * Builds a read-only article/product view from element DTOs of five contract versions, recording
 * which version it came from. Each public constructor maps its source into the private initialiser
 * and then sets Key, Description and State itself. From V2 on, it also sets TextForMark, but only
 * when the active client is the mobile client. V1 and V2 sources compose key and description from
 * plan, order and stack fields. V3 to V5 sources deliver them ready-made. Dimensions are always
 * divided by 1000 before storage.
 */
using BRATEDOR.PPS.Common.Client.Enum;
using BRATEDOR.PPS.Common.Client.Services;
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.PPS.ServiceContract.Enum;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class ArticleProductInfo : ArticleInfoBase, IArticleProductInfo, IVersionedData
    {
        /// <summary>
        /// V1 and V2 dimensions take the larger of the two side values, e.g. LaengeS1 12000 and
        /// LaengeS2 11950 give Length 12.0. IsStack is passed as false and dispo id as 0.
        /// </summary>
        public ArticleProductInfo(ElementV1 source)
            : this(
            1,
            source.ID, 
            source.PackageId,
            source.IsFT, 
            source.ID_Status, 
            true, 
            Math.Max(source.LaengeS1, source.LaengeS2)/1000.0, 
            Math.Max(source.BreiteS1, source.BreiteS2)/1000.0, 
            Math.Max(source.HoeheS1, source.HoeheS2)/1000.0, 
            source.ID_LagerPlatz, 
            false, 
            source.Stapel,
            source.ID_Plan,
            source.ID_LE, 
            0)
        {
            // V1 state starts at 0 with the V1 handler rather than from ID_Status, although
            // StatusId still keeps ID_Status.
            State = new ArticleProductState(0, false, ArticleProductStateHandler.DefaultStateHandlerV1);

            // FT elements are keyed by plan and element id, e.g. PlanNr P7 and ID 42 give "P7/42".
            // The return skips the stack/number branch below.
            if (source.IsFT)
            {
                Key = string.Format("{0}/{1}", source.PlanNr, source.ID);
                Description = source.Auftrag + "/" + source.PlanNr;
                return;
            }

            // Non-FT keys use the stack number for stack elements and the element number
            // otherwise, so elements of the same plan and stack share one key.
            Key = source.IsStack
                ? string.Format("{0}/{1}", source.PlanNr, source.Stapel)
                : string.Format(@"{0}/{1}", source.PlanNr, source.Nr);
            Description = string.Format(@"{0}/{1}/{2}", source.Auftrag, source.PlanNr, source.Stapel);
        }

        public ArticleProductInfo(ElementV2 source)
            : this(
            2,
            source.ID, 
            source.PackageId,
            source.IsFT, 
            source.ID_Status, 
            true, 
            Math.Max(source.LaengeS1, source.LaengeS2)/1000.0, 
            Math.Max(source.BreiteS1, source.BreiteS2)/1000.0, 
            Math.Max(source.HoeheS1, source.HoeheS2)/1000.0, 
            source.ID_LagerPlatz, 
            false, 
            source.Stapel,
            source.ID_Plan,
            source.ID_LE, 
            0)
        {
            // Unlike V1, the state is seeded from ID_Status, flagged true and uses the V2 handler.
            State = new ArticleProductState(source.ID_Status, true, ArticleProductStateHandler.DefaultStateHandlerV2);


            // Only the mobile client gets order-based keys and TextForMark. On any other client
            // TextForMark stays null and the layout below matches V1.
            if (MobileClientService.ActiveClient == PpsClient.Mobile)
            {
                TextForMark = source.Auftrag;

                if (source.IsFT)
                {
                    Key = source.Auftrag + "/" + source.PlanNr;
                    Description = string.Format("{0} - {1}/{2}", source.ThreeLetterCode, source.DetailNr, source.ID);
                    return;
                }

                // On mobile, non-FT elements get the same key form as FT ones. They differ only in
                // the description's last part, which is the stack instead of the id.
                Key = source.Auftrag + "/" + source.PlanNr;
                Description = string.Format("{0} - {1}/{2}", source.ThreeLetterCode, source.DetailNr, source.Stapel);

                return;
            }

            if (source.IsFT)
            {
                Key = string.Format("{0}/{1}", source.PlanNr, source.ID);
                Description = source.Auftrag + "/" + source.PlanNr;
                return;
            }

            Key = source.IsStack
                ? string.Format("{0}/{1}", source.PlanNr, source.Stapel)
                : string.Format(@"{0}/{1}", source.PlanNr, source.Nr);
            Description = string.Format(@"{0}/{1}/{2}", source.Auftrag, source.PlanNr, source.Stapel);
        }

        /// <summary>
        /// From V3 on, dimensions are single values divided by 1000, and plan id, plan LE and dispo
        /// id are all 0 for V3 and V4.
        /// </summary>
        public ArticleProductInfo(ElementV3 source)
            : this(
            3,
            source.Id,
            source.PackageId,
            source.IsWetcast,
            source.StateId,
            true,
            source.Length / 1000.0,
            source.Width / 1000.0,
            source.Height / 1000.0,
            source.StockpositionId,
            false,
            source.StackId,
            0,
            0,
            0)
        {
            Key = source.ArticleProductInfoKey;
            Description = source.ArticleProductInfoDescription;

            State = new ArticleProductState(source.StateId, true, ArticleProductStateHandler.DefaultStateHandlerV2);

            if (MobileClientService.ActiveClient == PpsClient.Mobile)
            {
                TextForMark = source.OrderNo;
            }
        }

        public ArticleProductInfo(ElementV4 source)
            : this(
            4,
            source.Id,
            source.PackageId,
            source.IsWetcast,
            source.StateId,
            true,
            source.Length / 1000.0,
            source.Width / 1000.0,
            source.Height / 1000.0,
            source.StockpositionId,
            false,
            source.StackId,
            0,
            0,
            0)
        {
            Key = source.ArticleProductInfoKey;
            Description = source.ArticleProductInfoDescription;

            State = new ArticleProductState(source.StateId, true, ArticleProductStateHandler.DefaultStateHandlerV2);

            // Rack data exists only from V4, so V1 to V3 leave RackNr null and IsRack false.
            RackNr = source.RackNr;
            IsRack = source.IsRack;

            if (MobileClientService.ActiveClient == PpsClient.Mobile)
            {
                TextForMark = source.OrderNo;
            }
        }

        /// <summary>
        /// V5 is the only source whose own stack flag, drawing ids and dispo id reach the
        /// properties.
        /// </summary>
        public ArticleProductInfo(ElementV5 source)
            : this(
            5,
            source.Id,
            source.PackageId,
            source.IsWetcast,
            source.StateId,
            true,
            source.Length / 1000.0,
            source.Width / 1000.0,
            source.Height / 1000.0,
            source.StockpositionId,
            source.IsStack,
            source.StackId,
            source.DrawingId,
            source.DrawingLe,
            source.DispoId)
        {
            Key = source.ArticleProductInfoKey;
            Description = source.ArticleProductInfoDescription;

            State = new ArticleProductState(source.StateId, true, ArticleProductStateHandler.DefaultStateHandlerV2);

            RackNr = source.RackNr;
            IsRack = source.IsRack;

            if (MobileClientService.ActiveClient == PpsClient.Mobile)
            {
                TextForMark = source.OrderNo;
            }
        }

        /// <summary>
        /// Shared initialiser that each public constructor calls with its version number first.
        /// Every instance has IsSizeValid true and IsMesElementValid false.
        /// </summary>
        private ArticleProductInfo(
            int version,
            int id, 
            int packageId,
            bool isFt, 
            int statusId, 
            bool isSizeValid, 
            double length, 
            double width, 
            double height, 
            int storePositionId, 
            bool isStack, 
            int stackId, 
            int planId, 
            int planLe,
            int dispoId)
        {
            Version = version;
            Id = id;
            PackageId = packageId;

            IsFt = isFt;
            StatusId = statusId;
            DispoId = dispoId;

            IsSizeValid = isSizeValid;
            Length = length;
            Width = width;
            Height = height;
            StorePositionId = storePositionId;

            IsStack = isStack;

            PlanId = planId;
            PlanLe = planLe;
            StackId = stackId;

            IsMesElementValid = false;
            MesElementKey = "";
        }

        public override int Id { get; }

		public override string Key { get; }

		public override string Description { get; }

		public override int PackageId { get; }

		private int Version { get; }

		/// <summary>
		/// Version is visible only through the IVersionedData interface, not on the class itself.
		/// </summary>
		int IVersionedData.Version => this.Version;

		public bool IsMesElementValid { get; }

		public string MesElementKey { get; }

		public ArticleProductState State { get; }

		public bool IsSizeValid { get; }

		public double Length { get; }

		public double Width { get; }

		public double Height { get; }

		public bool IsFt { get; }

		public int StatusId { get; }

        public string RackNr { get; }

        public bool IsRack { get; }

        public bool IsStack { get; }

		public int StorePositionId { get; }

		public int PlanId { get; }

		public int PlanLe { get; }

		public int StackId { get; }

		public int DispoId { get; }

        /// <summary>
        /// Null unless built on the mobile client from a V2 or later element.
        /// </summary>
        private string TextForMark { get; }

        public override string GetTextForMark()
        {
            return TextForMark;
        }

		public override string ToString()
		{
			// e.g. Id 42 with Key "P7/42" yields "42: P7/42".
			return $"{Id}: {Key}";
		}
	}
}
