/*
 * Fixed table of delivery unit states 0 to 6, mapped to display text, a background colour and a
 * black-or-white foreground chosen for contrast, shared through one instance.
 */
using BRATEDOR.PPS.Common.Client.Properties;
using BRATEDOR.Stockyard.Common.Enum;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.PPS.Common.Client.Enum
{
    public class DeliveryUnitStateHandler : IDeliveryUnitStateHandler
    {
        public static readonly DeliveryUnitStateHandler DefaultStateHandler = new DeliveryUnitStateHandler();

        private readonly Dictionary<int, string> _stateText;
        private readonly Dictionary<int, Color> _stateBackColor;
        private readonly Dictionary<int, Color> _stateForeColor;

        /// <summary>
        /// Private and parameterless, so the table can't vary and DefaultStateHandler is the only
        /// instance.
        /// </summary>
        private DeliveryUnitStateHandler()
        {
            _stateText = new Dictionary<int, string>();
            _stateBackColor = new Dictionary<int, Color>();
            _stateForeColor = new Dictionary<int, Color>();

            _stateText[0] = Resources.LDispoStateOpen;
            _stateText[3] = Resources.LDispoStateCanceled;
            _stateText[2] = Resources.LDispoStateInPlanning;
            _stateText[1] = Resources.LDispoStateLsSperre;
            _stateText[4] = Resources.LDispoStateLoaded;
            _stateText[5] = Resources.LDispoStateDone;
            _stateText[6] = Resources.LDispoStateManuallyDone;

            // Codes 5 and 6 share green, so colour alone doesn't tell them apart.
            _stateBackColor[0] = Color.Yellow;
            _stateBackColor[3] = Color.Red;
            _stateBackColor[2] = Color.Blue;
            _stateBackColor[1] = Color.DarkRed;
            _stateBackColor[4] = Color.Orange;
            _stateBackColor[5] = Color.Green;
            _stateBackColor[6] = Color.Green;

            // Fore colours are computed once here from the back colours, so lookups don't
            // recompute contrast.
            foreach (var key in _stateBackColor.Keys)
            {
                _stateForeColor[key] = BRATEDOR.Common.UI.Tools.ColorTool.GetContrastBlackOrWhite(_stateBackColor[key]);
            }
        }

        /// <summary>
        /// Codes outside 0 to 6, e.g. 7, give "?7?" and Color.Empty.
        /// </summary>
        public string GetValueText(int value)
            => _stateText.TryGetValue(value, out var result) ? result : $"?{value}?";

        public Color GetValueForeColor(int value)
            => _stateForeColor.TryGetValue(value, out var result) ? result : Color.Empty;

        public Color GetValueBackColor(int value)
            => _stateBackColor.TryGetValue(value, out var result) ? result : Color.Empty;
    }
}
