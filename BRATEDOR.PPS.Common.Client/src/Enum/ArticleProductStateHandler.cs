/*
 * Maps integer article production states to display text, background and contrasting foreground
 * colours, and decides which hold and scrap actions a state allows. The two shared instances are
 * built once at type initialization: version 1 uses a fixed table and refuses every action, and
 * version 2 reads ElementStateProvider if it has states loaded or otherwise uses its own fixed
 * table. ElementStateProvider.Create therefore has to run before this type is first used for
 * version 2 to pick up the loaded states.
 */
using BRATEDOR.PPS.Common.Client.Properties;
using BRATEDOR.PPS.Common.Client.Services;
using BRATEDOR.PPS.ServiceContract.Enum;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.PPS.Common.Client.Enum
{
    internal class ArticleProductStateHandler : IArticleProductStateHandler
    {
        /// <summary>
        /// Created during type initialization, so each instance reflects whatever
        /// ElementStateProvider held at that moment.
        /// </summary>
        public static readonly ArticleProductStateHandler DefaultStateHandlerV1 = new ArticleProductStateHandler(1);
        public static readonly ArticleProductStateHandler DefaultStateHandlerV2 = new ArticleProductStateHandler(2);

        /// <summary>
        /// Action checks default to always refusing, and only version 2 replaces them.
        /// </summary>
        private readonly Func<int, bool> _isPossibleSetFabricationHold;
        private readonly Func<int, bool> _isPossibleSetQualityCheckHold;
        private readonly Func<int, bool> _isPossibleResetQualityCheckHold;
        private readonly Func<int, bool> _isPossibleScrap;

        /// <summary>
        /// Keyed by state code; a code missing here yields placeholder text and Color.Empty from
        /// the getters below.
        /// </summary>
        private readonly Dictionary<int, string> _stateText;
        private readonly Dictionary<int, Color> _stateBackColor;
        private readonly Dictionary<int, Color> _stateForeColor;

        /// <summary>
        /// Private, so the two static instances are the only ones.
        /// </summary>
        private ArticleProductStateHandler(int version)
        {
            _isPossibleSetFabricationHold = value => false;
            _isPossibleSetQualityCheckHold = value => false;
            _isPossibleResetQualityCheckHold = value => false;
            _isPossibleScrap = value => false;

            _stateText = new Dictionary<int, string>();
            _stateBackColor = new Dictionary<int, Color>();
            _stateForeColor = new Dictionary<int, Color>();

            // Any version other than 1 or 2 leaves all tables empty and all checks refusing.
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
                    // Scrapping ignores the state value and depends only on which client is
                    // active; it holds in both branches below.
                    _isPossibleScrap = value => MobileClientService.ActiveClient == PpsClient.MasterControl;

                    if (ElementStateProvider.IsAvailable)
                    {
                        // Allowed from ProductionFinished up to but excluding Delivered, unless
                        // the state is already fabrication hold; the Ids are looked up through the
                        // provider on each call, so they follow the currently loaded state list.
                        _isPossibleSetFabricationHold = (value) => value != ElementStateProvider.FabHold
                            && value >= ElementStateProvider.ProductionFinished
                            && value < ElementStateProvider.Delivered;

                        _isPossibleSetQualityCheckHold = (value) => value != ElementStateProvider.QcHold
                            && value >= ElementStateProvider.ProductionFinished
                            && value < ElementStateProvider.Delivered;

                        // Either kind of hold can be lifted by the quality-check reset.
                        _isPossibleResetQualityCheckHold = (value) => value == ElementStateProvider.QcHold
                             || value == ElementStateProvider.FabHold;

                        _stateText.Clear();
                        _stateBackColor.Clear();

                        // Add throws on a duplicate Id, which here would make type initialization
                        // fail.
                        foreach (var item in ElementStateProvider.AvailableElementStates)
                        {
                            _stateText.Add(item.Id, item.DescriptionShort);
                            _stateBackColor.Add(item.Id, item.Color);
                        }
                    }
                    else
                    {
                        // Without loaded states, fabrication hold is never offered and only the
                        // fixed code 58 can be reset.
                        _isPossibleSetFabricationHold = value => false;

                        // Example: 60 passes (not 58, at least 55, below 67), while 58, 54 and 67
                        // do not.
                        _isPossibleSetQualityCheckHold = (value) => value != 58
                            && value >= 55
                            && value < 67;

                        _isPossibleResetQualityCheckHold = (value) => value == 58;

                        _stateText[68] = Resources.ElementStateCanceled;
                        _stateText[13] = Resources.ElementStateDataInProduction;
                        _stateText[67] = Resources.ElementStateDelivered;
                        _stateText[64] = Resources.ElementStateDeliveryNotePrinted;
                        _stateText[60] = Resources.ElementStateInventory;
                        _stateText[53] = Resources.ElementStateProductionDrying;
                        _stateText[55] = Resources.ElementStateProductionFinished;
                        _stateText[10] = Resources.ElementStateProductionPlaceAssigned;
                        _stateText[58] = Resources.ElementStateQcHold;
                        _stateText[76] = Resources.ElementStateScrapped;

                        _stateBackColor[68] = Color.Red;
                        _stateBackColor[13] = Color.Gray;
                        _stateBackColor[67] = Color.Blue;
                        _stateBackColor[64] = Color.Blue;
                        _stateBackColor[60] = Color.DeepSkyBlue;
                        _stateBackColor[53] = Color.Gray;
                        _stateBackColor[55] = Color.Gray;
                        _stateBackColor[10] = Color.Gray;
                        _stateBackColor[58] = Color.Orange;
                        _stateBackColor[76] = Color.Purple;
                    }
                    break;
            }

            // Foreground is derived from background only, so a code with text but no back colour
            // also gets no fore colour.
            foreach (var key in _stateBackColor.Keys)
            {
                // An empty back colour keeps the fore colour empty instead of computing a contrast
                // against it.
                _stateForeColor[key] = _stateBackColor[key].IsEmpty
                    ? Color.Empty
                    : BRATEDOR.Common.UI.Tools.ColorTool.GetContrastBlackOrWhite(_stateBackColor[key]);
            }
        }

        /// <summary>
        /// Unknown codes render as the code between question marks, e.g. 99 gives "?99?".
        /// </summary>
        public string GetValueText(int value)
            => _stateText.TryGetValue(value, out var result) ? result : $"?{value}?";

        public Color GetValueForeColor(int value)
            => _stateForeColor.TryGetValue(value, out var result) ? result : Color.Empty;

        public Color GetValueBackColor(int value)
            => _stateBackColor.TryGetValue(value, out var result) ? result : Color.Empty;

        /// <summary>
        /// These delegate to the predicates chosen in the constructor.
        /// </summary>
        public bool IsPossibleSetFabricationHold(int value)
            => _isPossibleSetFabricationHold(value);

        public bool IsPossibleSetQualityCheckHold(int value)
            => _isPossibleSetQualityCheckHold(value);

        public bool IsPossibleResetQualityCheckHold(int value)
            => _isPossibleResetQualityCheckHold(value);

        public bool IsPossibleScrap(int value)
            => _isPossibleScrap(value);
    }
}
