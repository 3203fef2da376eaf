/*
 * Maps delivery unit item state codes (100, 200, 300, 400) to display text and colors, and reports
 * whether a code is the checked state. The private constructor fills a text table and a background
 * table with the same four keys, then derives the foreground table from the backgrounds. Lookups
 * of unknown codes return a "?n?" marker text or Color.Empty. Callers use the shared DefaultV1
 * instance.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
	/// <inheritdoc cref="IDeliveryUnitItemStateHandler"/>
	internal class DeliveryUnitItemStateHandler : IDeliveryUnitItemStateHandler, IEnumValueHandler
	{
		/// <summary>
		/// Only these four exact values are recognized. Codes between them, such as 250, are
		/// treated as unknown.
		/// </summary>
		private const int STATE_DEFINED = 100;
		private const int STATE_LOADED = 200;
		private const int STATE_CHECKED = 300;
		private const int STATE_DELIVERED = 400;

		private readonly Dictionary<int, Func<string>> _stateText;
		private readonly Dictionary<int, Color> _stateBackColor;
		private readonly Dictionary<int, Color> _stateForeColor;

		/// <inheritdoc cref="IDeliveryUnitItemStateHandler"/>
		public static readonly DeliveryUnitItemStateHandler DefaultV1 = new DeliveryUnitItemStateHandler(1);

		private DeliveryUnitItemStateHandler(int version)
		{
			_stateText = new Dictionary<int, Func<string>>();
			_stateBackColor = new Dictionary<int, Color>();
			_stateForeColor = new Dictionary<int, Color>();

			// The resource names use the Pos prefix, but they fill this item state table under the
			// same keys as the constants.
			_stateText[STATE_DEFINED] = () => Resources.DeliveryUnitPosStateDefined;
			_stateText[STATE_LOADED] = () => Resources.DeliveryUnitPosStateLoaded;
			_stateText[STATE_CHECKED] = () => Resources.DeliveryUnitPosStateChecked;
			_stateText[STATE_DELIVERED] = () => Resources.DeliveryUnitPosStateDelivered;

			_stateBackColor[STATE_DEFINED] = Color.Empty;
			_stateBackColor[STATE_LOADED] = Color.GreenYellow;
			_stateBackColor[STATE_CHECKED] = Color.ForestGreen;
			_stateBackColor[STATE_DELIVERED] = Color.Gray;

			// STATE_DEFINED keeps an empty foreground because its background is Color.Empty. The
			// other three states get a foreground from ColorTool, computed once here.
			foreach (int key in _stateBackColor.Keys)
			{
				var backColor = _stateBackColor[key];
				_stateForeColor[key] = backColor.IsEmpty ? Color.Empty : ColorTool.GetContrastBlackOrWhite(backColor);
			}
		}

		/// <inheritdoc/>
		public string GetValueText(int value)
		{
			if (_stateText.TryGetValue(value, out var text))
				return text();

			// Example: GetValueText(500) returns "?500?".
			return string.Format("?{0}?", value);
		}

		/// <inheritdoc/>
		public Color GetValueForeColor(int value)
		{
			if (_stateForeColor.TryGetValue(value, out var foreColor))
				return foreColor;

			return Color.Empty;
		}

		/// <inheritdoc/>
		public Color GetValueBackColor(int value)
		{
			if (_stateBackColor.TryGetValue(value, out var backColor))
				return backColor;

			return Color.Empty;
		}

		/// <inheritdoc/>
		public bool IsChecked(int value)
		{
			// Exact equality with 300. Both STATE_DELIVERED (400) and unknown codes return false.
			return value == STATE_CHECKED;
		}
	}
}
