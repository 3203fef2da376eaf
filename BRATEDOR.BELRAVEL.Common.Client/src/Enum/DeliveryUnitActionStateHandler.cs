/*
 * Maps delivery unit action state codes to display text and to background and foreground colors
 * through three dictionaries filled in the private constructor. The foreground for each code is
 * computed from its background, and lookups of unknown codes fall back to a marker text and empty
 * colors. Callers use the shared DefaultV1 instance.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
	/// <inheritdoc cref="IDeliveryUnitActionStateHandler"/>
	internal class DeliveryUnitActionStateHandler : IDeliveryUnitActionStateHandler, IEnumValueHandler
	{
		/// <summary>
		/// The values are 0, 1, 2 and 4, but only these four exact integers are keys. A combined
		/// value such as 3 is not recognized, so it yields "?3?" and empty colors.
		/// </summary>
		private enum ActionState
		{
			NoAction = 0,
			Precommission = 1,
			Load = 2,
			ManualCheck = 4
		}

		private readonly Dictionary<int, Func<string>> _stateText;
		private readonly Dictionary<int, Color> _stateBackColor;
		private readonly Dictionary<int, Color> _stateForeColor;

		/// <inheritdoc cref="IDeliveryUnitActionStateHandler"/>
		public static readonly DeliveryUnitActionStateHandler DefaultV1 = new DeliveryUnitActionStateHandler(1);

		private DeliveryUnitActionStateHandler(int version)
		{
			_stateText = new Dictionary<int, Func<string>>();
			_stateBackColor = new Dictionary<int, Color>();
			_stateForeColor = new Dictionary<int, Color>();

			// Each enum member is cast to int because the dictionaries and the public methods use
			// plain integers.
			_stateText[(int)ActionState.NoAction] = () => Resources.DeliveryUnitActionStateNoAction;
			_stateText[(int)ActionState.Precommission] = () => Resources.DeliveryUnitActionStatePrecommiss;
			_stateText[(int)ActionState.Load] = () => Resources.DeliveryUnitActionStateLoad;
			_stateText[(int)ActionState.ManualCheck] = () => Resources.DeliveryUnitActionStateManualCheck;

			_stateBackColor[(int)ActionState.NoAction] = Color.Empty;
			_stateBackColor[(int)ActionState.Precommission] = Color.Gold;
			_stateBackColor[(int)ActionState.Load] = Color.PaleGreen;
			_stateBackColor[(int)ActionState.ManualCheck] = Color.Tomato;

			// Runs after all backgrounds are set. NoAction has an empty background and so gets an
			// empty foreground, while the other three get a foreground from ColorTool.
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

			// Example: GetValueText(8) returns "?8?".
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
	}
}
