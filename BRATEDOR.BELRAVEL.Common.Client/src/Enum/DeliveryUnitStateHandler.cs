/*
 * Maps delivery unit state codes to a display text, a background colour and a text colour.
 * DefaultV1 is the single instance, and it fills three dictionaries keyed by code once, at
 * construction. Texts are stored as delegates, backgrounds are set by hand, and text colours are
 * computed from the backgrounds. For a code missing from the tables, the lookups return a marked
 * text and empty colours instead of throwing.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
	/// <inheritdoc cref="IDeliveryUnitStateHandler"/>
	internal class DeliveryUnitStateHandler : IDeliveryUnitStateHandler, IEnumValueHandler
	{
		/// <summary>
		/// Codes are those of DeliveryUnitStateV1; the colours follow the article states of the
		/// same phase.
		/// </summary>
		private const int STATE_DEFINED = 100;
		private const int STATE_STORED = 200;
		private const int STATE_PREPARED_FOR_PRECOMMISSIONING = 310;
		private const int STATE_PRECOMMISSIONING = 320;
		private const int STATE_PRECOMMISSIONED = 350;
		private const int STATE_PREPARED_FOR_LOADING = 410;
		private const int STATE_LOADING = 450;
		private const int STATE_LOADED = 500;
		private const int STATE_PREPARE_FOR_RESTORING = 600;
		private const int STATE_RELEASED_FOR_RESTORING = 700;
		private const int STATE_DONE = 999;
		private const int STATE_DELETED = 1100;

		/// <summary>
		/// The dictionary holds delegates rather than strings, so each GetValueText call reads the
		/// text from Resources at that moment, not at construction.
		/// </summary>
		private readonly Dictionary<int, Func<string>> _stateText;
		/// <summary>
		/// Every code has an entry here; Color.Empty for Defined marks a state with no colour of
		/// its own.
		/// </summary>
		private readonly Dictionary<int, Color> _stateBackColor;
		/// <summary>
		/// This is filled only by the loop in the constructor, so it has exactly the keys of the
		/// background table.
		/// </summary>
		private readonly Dictionary<int, Color> _stateForeColor;

		/// <inheritdoc cref="IDeliveryUnitStateHandler"/>
		public static readonly DeliveryUnitStateHandler DefaultV1 = new DeliveryUnitStateHandler(1);

		/// <summary>
		/// The constructor is private, so DefaultV1 is the only instance and the tables are built
		/// once, during static initialisation.
		/// </summary>
		private DeliveryUnitStateHandler(int version)
		{
			_stateText = new Dictionary<int, Func<string>>();
			_stateBackColor = new Dictionary<int, Color>();
			_stateForeColor = new Dictionary<int, Color>();

			_stateText[STATE_DEFINED] = () => Resources.DeliveryUnitStateDefined;
			_stateText[STATE_STORED] = () => Resources.DeliveryUnitStateStored;
			_stateText[STATE_PREPARED_FOR_PRECOMMISSIONING] = () => Resources.DeliveryUnitStatePreparedForPrecommissioning;
			_stateText[STATE_PRECOMMISSIONING] = () => Resources.DeliveryUnitStatePrecommissioning;
			_stateText[STATE_PRECOMMISSIONED] = () => Resources.DeliveryUnitStatePrecommissioned;
			_stateText[STATE_PREPARED_FOR_LOADING] = () => Resources.DeliveryUnitStatePreparedForLoading;
			_stateText[STATE_LOADING] = () => Resources.DeliveryUnitStateLoading;
			_stateText[STATE_LOADED] = () => Resources.DeliveryUnitStateLoaded;
			_stateText[STATE_PREPARE_FOR_RESTORING] = () => Resources.DeliveryUnitStatePrepareForRestoring;
			_stateText[STATE_RELEASED_FOR_RESTORING] = () => Resources.DeliveryUnitStateReleasedForRestoring;
			_stateText[STATE_DONE] = () => Resources.DeliveryUnitStateDone;
			_stateText[STATE_DELETED] = () => Resources.DeliveryUnitStateDeleted;

			_stateBackColor[STATE_DEFINED] = Color.Empty;
			_stateBackColor[STATE_STORED] = Color.ForestGreen;
			_stateBackColor[STATE_PREPARED_FOR_PRECOMMISSIONING] = Color.PaleGoldenrod;
			_stateBackColor[STATE_PRECOMMISSIONING] = Color.Gold;
			_stateBackColor[STATE_PRECOMMISSIONED] = Color.Orange;
			_stateBackColor[STATE_PREPARED_FOR_LOADING] = Color.LightSteelBlue;
			_stateBackColor[STATE_LOADING] = Color.DodgerBlue;
			_stateBackColor[STATE_LOADED] = Color.RoyalBlue;
			_stateBackColor[STATE_PREPARE_FOR_RESTORING] = Color.MediumPurple;
			_stateBackColor[STATE_RELEASED_FOR_RESTORING] = Color.DarkViolet;
			_stateBackColor[STATE_DONE] = Color.Gray;
			_stateBackColor[STATE_DELETED] = Color.Black;

			// Text colours follow from the backgrounds; an empty background keeps an empty text
			// colour.
			foreach (int key in _stateBackColor.Keys)
			{
				var backColor = _stateBackColor[key];
				// For each background, ColorTool picks black or white as the contrasting text
				// colour, once here rather than on every lookup. Defined keeps Color.Empty for
				// both.
				_stateForeColor[key] = backColor.IsEmpty ? Color.Empty : ColorTool.GetContrastBlackOrWhite(backColor);
			}
		}

		/// <inheritdoc/>
		public string GetValueText(int value)
		{
			// A code the server sends that is missing from the table, for example 300, skips this
			// branch.
			if (_stateText.TryGetValue(value, out var text))
				return text();

			// An unknown code shows as, for example, "?300?", so an unmapped state still appears
			// in a list rather than as a blank cell.
			return string.Format("?{0}?", value);
		}

		/// <inheritdoc/>
		public Color GetValueForeColor(int value)
		{
			if (_stateForeColor.TryGetValue(value, out var foreColor))
				return foreColor;

			// An unknown code gets no text colour, the same as Defined.
			return Color.Empty;
		}

		/// <inheritdoc/>
		public Color GetValueBackColor(int value)
		{
			if (_stateBackColor.TryGetValue(value, out var backColor))
				return backColor;

			// An unknown code gets no background, the same as Defined.
			return Color.Empty;
		}
	}
}
