/*
 * Supplies display text and colours for delivery unit item states and tells whether a state counts
 * as checked. Version 1 reuses the article state codes, and version 2 has just two codes, 0
 * checked and 1 unchecked. IsChecked needs the stored version to know which code means checked.
 */
using BRATEDOR.PPS.Common.Client.Properties;
using BRATEDOR.Stockyard.Common.Enum;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.PPS.Common.Client.Enum
{
    internal class DeliveryUnitItemStateHandler : IDeliveryUnitItemStateHandler
    {
        /// <summary>
        /// Shared instances; the constructor is public too, so other versions can be built, but
        /// they get empty tables and IsChecked always returns false.
        /// </summary>
        public static readonly DeliveryUnitItemStateHandler DefaultStateHandlerV1 = new DeliveryUnitItemStateHandler(1);
        public static readonly DeliveryUnitItemStateHandler DefaultStateHandlerV2 = new DeliveryUnitItemStateHandler(2);

        /// <summary>
        /// Kept only for IsChecked, since the tables alone don't say which code is the checked one.
        /// </summary>
        private readonly int _version;
        private readonly Dictionary<int, string> _stateText;
        private readonly Dictionary<int, Color> _stateBackColor;
        private readonly Dictionary<int, Color> _stateForeColor;

        public DeliveryUnitItemStateHandler(int version)
        {
            _stateText = new Dictionary<int, string>();
            _stateBackColor = new Dictionary<int, Color>();
            _stateForeColor = new Dictionary<int, Color>();
            _version = version;

            switch (version)
            {
                case 1:
                    _stateText[61] = Resources.ElementStateChecked;
                    _stateText[68] = Resources.ElementStateCanceled;
                    _stateText[13] = Resources.ElementStateDataInProduction;
                    _stateText[67] = Resources.ElementStateDelivered;
                    _stateText[64] = Resources.ElementStateDeliveryNotePrinted;
                    _stateText[60] = Resources.ElementStateInventory;
                    _stateText[53] = Resources.ElementStateProductionDrying;
                    _stateText[55] = Resources.ElementStateProductionFinished;
                    _stateText[10] = Resources.ElementStateProductionPlaceAssigned;

                    _stateBackColor[61] = Color.Green;
                    _stateBackColor[68] = Color.Red;
                    _stateBackColor[13] = Color.Gray;
                    _stateBackColor[67] = Color.Blue;
                    _stateBackColor[64] = Color.Blue;
                    _stateBackColor[60] = Color.DeepSkyBlue;
                    _stateBackColor[53] = Color.Gray;
                    _stateBackColor[55] = Color.Gray;
                    _stateBackColor[10] = Color.Gray;
                    break;

                case 2:
                    // Version 2 codes are independent of the article state codes used by version
                    // 1.
                    _stateText[0] = Resources.DeliveryUnitItemChecked;
                    _stateText[1] = Resources.DeliveryUnitItemUnchecked;

                    _stateBackColor[0] = Color.Green;
                    _stateBackColor[1] = Color.Gray;
                    break;
            }

            // Every back colour set above is a named colour, so a contrasting fore colour is
            // computed for each key.
            foreach (var key in _stateBackColor.Keys)
            {
                _stateForeColor[key] = BRATEDOR.Common.UI.Tools.ColorTool.GetContrastBlackOrWhite(_stateBackColor[key]);
            }
        }

        /// <summary>
        /// An unmapped code such as 5 in version 2 gives "?5?" and Color.Empty for both colours.
        /// </summary>
        public string GetValueText(int value)
            => _stateText.TryGetValue(value, out var result) ? result : $"?{value}?";

        public Color GetValueForeColor(int value)
            => _stateForeColor.TryGetValue(value, out var result) ? result : Color.Empty;

        public Color GetValueBackColor(int value)
            => _stateBackColor.TryGetValue(value, out var result) ? result : Color.Empty;

        /// <summary>
        /// Version 1 treats 61 as checked and version 2 treats 0; e.g. 61 under version 2 returns
        /// false.
        /// </summary>
        public bool IsChecked(int value)
        {
            switch (_version)
            {
                case 1:
                    return value == 61;
                case 2:
                    return value == 0;
                default:
                    return false;
            }
        }
    }
}
