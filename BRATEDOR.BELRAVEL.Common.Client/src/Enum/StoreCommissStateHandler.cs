/*
 * Maps store commission state codes to a display text and colours in the same way as the delivery
 * unit handler, through the single DefaultV1 instance. It also answers two ordered questions about
 * a raw code. GetIsLessInProgress and GetIsLessDone compare the number against a threshold, so
 * they depend on the codes rising as a commission advances. They accept any int, whether it is in
 * the tables or not.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
	/// <inheritdoc cref="IStoreCommissStateHandler"/>
	internal class StoreCommissStateHandler : IStoreCommissStateHandler, IEnumValueHandler
	{
		/// <summary>
		/// Codes are those of StoreCommissStateV1, stepped by 100.
		/// </summary>
		private const int STATE_PREDEFINED = 100;
		private const int STATE_DEFINED = 200;
		private const int STATE_RDY_FOR_TSP = 300;
		private const int STATE_TSP_REQUESTED = 400;
		private const int STATE_TSP_CALCULATED = 500;
		private const int STATE_IN_PROGRESS = 600;
		private const int STATE_CANCELLED = 700;
		private const int STATE_READY = 800;
		/// <summary>
		/// Deleted is the highest code, so both threshold checks return false for it.
		/// </summary>
		private const int STATE_DELETED = 900;

		private readonly Dictionary<int, Func<string>> _stateText;
		private readonly Dictionary<int, Color> _stateBackColor;
		private readonly Dictionary<int, Color> _stateForeColor;

		/// <inheritdoc cref="IStoreCommissStateHandler"/>
		public static readonly StoreCommissStateHandler DefaultV1 = new StoreCommissStateHandler(1);

		/// <summary>
		/// The constructor is private, so the tables are built once, for DefaultV1.
		/// </summary>
		private StoreCommissStateHandler(int version)
		{
			_stateText = new Dictionary<int, Func<string>>();
			_stateBackColor = new Dictionary<int, Color>();
			_stateForeColor = new Dictionary<int, Color>();

			_stateText[STATE_PREDEFINED] = () => Resources.StoreCommissStatePredefined;
			_stateText[STATE_DEFINED] = () => Resources.StoreCommissStateDefined;
			_stateText[STATE_RDY_FOR_TSP] = () => Resources.StoreCommissStateRdyForTsp;
			_stateText[STATE_TSP_REQUESTED] = () => Resources.StoreCommissStateTspRequested;
			_stateText[STATE_TSP_CALCULATED] = () => Resources.StoreCommissStateTspCalculated;
			_stateText[STATE_IN_PROGRESS] = () => Resources.StoreCommissStateInProgress;
			_stateText[STATE_CANCELLED] = () => Resources.StoreCommissStateCancelled;
			_stateText[STATE_READY] = () => Resources.StoreCommissStateReady;
			_stateText[STATE_DELETED] = () => Resources.StoreCommissStateDeleted;

			// Predefined and Defined have no background, and through the loop below no text colour
			// either.
			_stateBackColor[STATE_PREDEFINED] = Color.Empty;
			_stateBackColor[STATE_DEFINED] = Color.Empty;
			_stateBackColor[STATE_RDY_FOR_TSP] = Color.PaleGoldenrod;
			_stateBackColor[STATE_TSP_REQUESTED] = Color.Gold;
			_stateBackColor[STATE_TSP_CALCULATED] = Color.Orange;
			_stateBackColor[STATE_IN_PROGRESS] = Color.DodgerBlue;
			_stateBackColor[STATE_CANCELLED] = Color.Tomato;
			_stateBackColor[STATE_READY] = Color.ForestGreen;
			_stateBackColor[STATE_DELETED] = Color.Black;

			// Each of the nine background keys gets a text colour here, so both colour tables
			// share the same codes.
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

			// An unknown code such as 250 shows as "?250?" rather than failing.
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

		/// <summary>
		/// A commission is accepted once it is in progress; Cancelled (700) and later count as
		/// not less.
		/// </summary>
		public bool GetIsLessInProgress(int value)
		{
			// For example, Rdy for tsp (300) gives true and In progress (600) gives false. An
			// unknown 550 also gives true, because only the number is compared.
			return value < STATE_IN_PROGRESS;
		}

		/// <summary>
		/// Cancelled (700) lies below Ready and therefore still counts as less than done.
		/// </summary>
		public bool GetIsLessDone(int value)
		{
			// For example, Tsp calculated (500) and In progress (600) give true, while Ready
			// (800), Deleted (900) and an unknown 850 give false.
			return value < STATE_READY;
		}
	}
}
