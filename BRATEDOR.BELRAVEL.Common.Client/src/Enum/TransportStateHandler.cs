/*
 * Turns raw transport state codes (100 to 700, stepped by 100) into display text, a back colour
 * and a fore colour, and tells whether a code lies before the in progress or the done stage. The
 * constructor fills three dictionaries keyed by code, and the lookup methods only read them. Codes
 * with no entry get a "?code?" text and Color.Empty. DefaultV1 is the only instance, because the
 * constructor is private.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
	/// <inheritdoc cref="ITransportStateHandler"/>
	internal class TransportStateHandler : ITransportStateHandler, IEnumValueHandler
	{
		/// <summary>
		/// Codes are those of TransportStateV1, stepped by 100.
		/// </summary>
		private const int STATE_DEFINED = 100;
		private const int STATE_SENT_TO_COM_PROC = 200;
		private const int STATE_RECEIVED = 300;
		private const int STATE_IN_PROGRESS = 400;
		private const int STATE_CANCELLED = 500;
		private const int STATE_READY = 600;
		private const int STATE_DELETED = 700;

		/// <summary>
		/// Text is held as a delegate, so each GetValueText call reads the resource again instead
		/// of keeping the string read at construction.
		/// </summary>
		private readonly Dictionary<int, Func<string>> _stateText;
		private readonly Dictionary<int, Color> _stateBackColor;
		private readonly Dictionary<int, Color> _stateForeColor;

		/// <inheritdoc cref="ITransportStateHandler"/>
		public static readonly TransportStateHandler DefaultV1 = new TransportStateHandler(1);

		private TransportStateHandler(int version)
		{
			_stateText = new Dictionary<int, Func<string>>();
			_stateBackColor = new Dictionary<int, Color>();
			_stateForeColor = new Dictionary<int, Color>();

			_stateText[STATE_DEFINED] = () => Resources.TransportStateDefined;
			_stateText[STATE_SENT_TO_COM_PROC] = () => Resources.TransportStateSentToComProc;
			_stateText[STATE_RECEIVED] = () => Resources.TransportStateReceived;
			_stateText[STATE_IN_PROGRESS] = () => Resources.TransportStateInprogress;
			_stateText[STATE_CANCELLED] = () => Resources.TransportStateCancelled;
			_stateText[STATE_READY] = () => Resources.TransportStateReady;
			_stateText[STATE_DELETED] = () => Resources.TransportStateDeleted;

			_stateBackColor[STATE_DEFINED] = Color.Empty;
			_stateBackColor[STATE_SENT_TO_COM_PROC] = Color.PaleGoldenrod;
			_stateBackColor[STATE_RECEIVED] = Color.Gold;
			_stateBackColor[STATE_IN_PROGRESS] = Color.DodgerBlue;
			_stateBackColor[STATE_CANCELLED] = Color.Tomato;
			_stateBackColor[STATE_READY] = Color.ForestGreen;
			_stateBackColor[STATE_DELETED] = Color.Black;

			// This runs after all seven back colours are set, so each code gets a fore colour. An
			// empty back colour (Defined) keeps an empty fore colour instead of a contrast colour
			// worked out from Color.Empty.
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

			// An unknown code is shown with its number, for example 450 gives "?450?".
			return string.Format("?{0}?", value);
		}

		/// <inheritdoc/>
		public Color GetValueForeColor(int value)
		{
			if (_stateForeColor.TryGetValue(value, out var foreColor))
				return foreColor;

			// An unknown code looks the same as Defined (100), which is also empty here.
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
		/// A transport is accepted once it is in progress.
		/// </summary>
		public bool GetIsLessInProgress(int value)
		{
			// The check is plain numeric: Received 300 gives true, and Cancelled 500 or Deleted
			// 700 give false. Codes with no entry, such as 50, are compared the same way.
			return value < STATE_IN_PROGRESS;
		}

		/// <summary>
		/// Cancelled (500) lies below Ready and therefore still counts as less than done.
		/// </summary>
		public bool GetIsLessDone(int value)
		{
			// Deleted 700 gives false. An unknown 550 gives true.
			return value < STATE_READY;
		}
	}
}
