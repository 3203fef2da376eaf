/*
 * Holds the element states built from state DTOs and resolves each logical state to its configured
 * Id. Create replaces the whole list. The Id properties look the list up on each read and fall
 * back to the enum's own number when nothing is loaded or matched.
 */
using BRATEDOR.PPS.Common.Client.Data;
using BRATEDOR.PPS.ServiceContract.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRATEDOR.PPS.Common.Client.Enum
{
    public static class ElementStateProvider
    {
        /// <summary>
        /// False both before any Create call and after Create with an empty sequence.
        /// </summary>
        public static bool IsAvailable =>
            AvailableElementStates != null && AvailableElementStates.Any();

        public static ReadOnlyCollection<ArticleState> AvailableElementStates { get; private set; }

        public static int Planned => GetStatusIdByState(PpsElementState.Planned);
        public static int Inventory => GetStatusIdByState(PpsElementState.Inventory);
        public static int Delivered => GetStatusIdByState(PpsElementState.Delivered);
        public static int Canceled => GetStatusIdByState(PpsElementState.Canceled);
        public static int ProductionFinished => GetStatusIdByState(PpsElementState.ProductionFinished);
        public static int QcHold => GetStatusIdByState(PpsElementState.QcHold);
        public static int FabHold => GetStatusIdByState(PpsElementState.FabHold);
        public static int Scrapped => GetStatusIdByState(PpsElementState.Scrapped);

        /// <summary>
        /// Each overload snapshots the sequence into a new list, so later changes to the source
        /// aren't seen; a null sequence makes Select throw.
        /// </summary>
        public static void Create(IEnumerable<ElementStateDto> statusList)
        {
            AvailableElementStates = statusList.Select(e => new ArticleState(e)).ToList().AsReadOnly();
        }

        public static void Create(IEnumerable<ElementStateDtoV3> statusList)
        {
            AvailableElementStates = statusList.Select(e => new ArticleState(e)).ToList().AsReadOnly();
        }

        public static void Create(IEnumerable<ElementStateDtoV4> statusList)
        {
            AvailableElementStates = statusList.Select(e => new ArticleState(e)).ToList().AsReadOnly();
        }

        private static int GetStatusIdByState(PpsElementState state)
        {
            // Asking for NotConfigured throws rather than falling back to its number.
            if (state == PpsElementState.NotConfigured)
            {
                throw new System.Exception("Element state is not configured. Please check server side configuration");
            }

            // The first loaded entry whose State matches wins; e.g. with nothing loaded, QcHold
            // resolves to (int)PpsElementState.QcHold.
            return AvailableElementStates?.FirstOrDefault(e => e.State == state)?.Id ?? (int)state;
        }
    }
}
