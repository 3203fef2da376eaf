/*
 * Maps integer article product state codes to display text and to background and foreground
 * colors, and answers whether hold or scrap actions are allowed for a state. The constructor fills
 * three dictionaries keyed by the same 25 codes: one holding text delegates and two holding
 * colors. The foreground table is built from the background table. Each getter is a single
 * dictionary lookup with a fixed fallback for unknown codes, so results never depend on call
 * order. Callers use the shared DefaultV1 instance, because the constructor is private.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
	/// <inheritdoc cref="IArticleProductStateHandler"/>
	internal class ArticleProductStateHandler : IArticleProductStateHandler, IEnumValueHandler
	{
		/// <summary>
		/// Codes are grouped by hundreds, with steps of ten inside a group. Only the exact values
		/// listed here are dictionary keys, so any other integer, such as 215, is unknown to every
		/// lookup.
		/// </summary>
		private const int STATE_DEFINED = 100;
		private const int STATE_JUST_IN_PRODUCTION = 200;
		private const int STATE_PRODUCED = 210;
		private const int STATE_DRY = 220;
		private const int STATE_STORED_OUT = 230;
		private const int STATE_BUILDING_UP_ARTICLE = 300;
		private const int STATE_DEFECTIVE = 310;
		private const int STATE_INCOMPLETE = 320;
		private const int STATE_COMPLETED = 400;
		private const int STATE_REAL_VALUES_INVALID = 440;
		private const int STATE_REAL_VALUES_STORED = 450;
		private const int STATE_STORED = 500;
		private const int STATE_ASSIGNED_TO_PSLIP = 510;
		private const int STATE_SIGNED_TO_DLV_UNIT = 520;
		private const int STATE_PREPARED_FOR_PRECOMMISSIONING = 530;
		private const int STATE_PRECOMMISSIONING = 540;
		private const int STATE_PRECOMMISSIONED = 550;
		private const int STATE_PREPARED_FOR_LOADING = 600;
		private const int STATE_READY_TO_LOAD = 610;
		private const int STATE_READY_TO_RESTORE = 620;
		private const int STATE_PREPARED_FOR_RESTORE = 630;
		private const int STATE_LOADING = 640;
		private const int STATE_LOADED = 650;
		private const int STATE_DELIVERED = 700;
		private const int STATE_DELETED = 800;

		/// <summary>
		/// Stores delegates rather than strings, so each Resources property is read when
		/// GetValueText runs, not once when DefaultV1 is built.
		/// </summary>
		private readonly Dictionary<int, Func<string>> _stateText;
		private readonly Dictionary<int, Color> _stateBackColor;
		/// <summary>
		/// Filled only in the constructor from _stateBackColor, so it has exactly the keys that
		/// have a background color.
		/// </summary>
		private readonly Dictionary<int, Color> _stateForeColor;

		/// <inheritdoc cref="IArticleProductStateHandler"/>
		public static readonly ArticleProductStateHandler DefaultV1 = new ArticleProductStateHandler(1);

		/// <summary>
		/// The version argument has no effect on the tables built here.
		/// </summary>
		private ArticleProductStateHandler(int version)
		{
			_stateText = new Dictionary<int, Func<string>>();
			_stateBackColor = new Dictionary<int, Color>();
			_stateForeColor = new Dictionary<int, Color>();

			_stateText[STATE_DEFINED] = () => Resources.ArticleStateDefined;
			_stateText[STATE_JUST_IN_PRODUCTION] = () => Resources.ArticleStateJustInProduction;
			_stateText[STATE_PRODUCED] = () => Resources.ArticleStateProduced;
			_stateText[STATE_DRY] = () => Resources.ArticleStateDry;
			_stateText[STATE_STORED_OUT] = () => Resources.ArticleStateStoredOut;
			_stateText[STATE_BUILDING_UP_ARTICLE] = () => Resources.ArticleStateBuildingUpArticle;
			_stateText[STATE_DEFECTIVE] = () => Resources.ArticleStateDefective;
			_stateText[STATE_INCOMPLETE] = () => Resources.ArticleStateIncomplete;
			_stateText[STATE_COMPLETED] = () => Resources.ArticleStateCompleted;
			_stateText[STATE_REAL_VALUES_INVALID] = () => Resources.ArticleStateRealValuesInvalid;
			_stateText[STATE_REAL_VALUES_STORED] = () => Resources.ArticleStateRealValuesStored;
			_stateText[STATE_STORED] = () => Resources.ArticleStateStored;
			_stateText[STATE_ASSIGNED_TO_PSLIP] = () => Resources.ArticleStateAssignedToPSlip;
			_stateText[STATE_SIGNED_TO_DLV_UNIT] = () => Resources.ArticleStateAssignedToDlvUnit;
			_stateText[STATE_PREPARED_FOR_PRECOMMISSIONING] = () => Resources.ArticleStatePreparedForPrecommissioning;
			_stateText[STATE_PRECOMMISSIONING] = () => Resources.ArticleStatePrecommissioning;
			_stateText[STATE_PRECOMMISSIONED] = () => Resources.ArticleStatePrecommissioned;
			_stateText[STATE_PREPARED_FOR_LOADING] = () => Resources.ArticleStatePrepareForLoading;
			_stateText[STATE_READY_TO_LOAD] = () => Resources.ArticleStateReadyToLoad;
			_stateText[STATE_READY_TO_RESTORE] = () => Resources.ArticleStateReadyToRestore;
			_stateText[STATE_PREPARED_FOR_RESTORE] = () => Resources.ArticleStatePrepareForRestore;
			_stateText[STATE_LOADING] = () => Resources.ArticleStateLoading;
			_stateText[STATE_LOADED] = () => Resources.ArticleStateLoaded;
			_stateText[STATE_DELIVERED] = () => Resources.ArticleStateDelivered;
			_stateText[STATE_DELETED] = () => Resources.ArticleStateDeleted;

			// Color.Empty means no highlight. The loop below then gives this state an empty
			// foreground as well, so the control's default colors stay in effect.
			_stateBackColor[STATE_DEFINED] = Color.Empty;
			_stateBackColor[STATE_JUST_IN_PRODUCTION] = Color.DarkKhaki;
			_stateBackColor[STATE_PRODUCED] = Color.OliveDrab;
			_stateBackColor[STATE_DRY] = Color.Tan;
			_stateBackColor[STATE_STORED_OUT] = Color.LemonChiffon;
			_stateBackColor[STATE_BUILDING_UP_ARTICLE] = Color.Yellow;
			_stateBackColor[STATE_DEFECTIVE] = Color.DarkRed;
			_stateBackColor[STATE_INCOMPLETE] = Color.Tomato;
			_stateBackColor[STATE_COMPLETED] = Color.LimeGreen;
			_stateBackColor[STATE_REAL_VALUES_INVALID] = Color.PaleGreen;
			_stateBackColor[STATE_REAL_VALUES_STORED] = Color.PaleGreen;
			_stateBackColor[STATE_STORED] = Color.ForestGreen;
			_stateBackColor[STATE_ASSIGNED_TO_PSLIP] = Color.Pink;
			_stateBackColor[STATE_SIGNED_TO_DLV_UNIT] = Color.HotPink;
			_stateBackColor[STATE_PREPARED_FOR_PRECOMMISSIONING] = Color.PaleGoldenrod;
			_stateBackColor[STATE_PRECOMMISSIONING] = Color.Gold;
			_stateBackColor[STATE_PRECOMMISSIONED] = Color.Orange;
			_stateBackColor[STATE_PREPARED_FOR_LOADING] = Color.LightSteelBlue;
			_stateBackColor[STATE_READY_TO_LOAD] = Color.LightSkyBlue;
			_stateBackColor[STATE_READY_TO_RESTORE] = Color.MediumPurple;
			_stateBackColor[STATE_PREPARED_FOR_RESTORE] = Color.DarkViolet;
			_stateBackColor[STATE_LOADING] = Color.DodgerBlue;
			_stateBackColor[STATE_LOADED] = Color.RoyalBlue;
			_stateBackColor[STATE_DELIVERED] = Color.Gray;
			_stateBackColor[STATE_DELETED] = Color.Black;

			// Must run after every background assignment above, because a code added to
			// _stateBackColor after this loop would get no foreground entry. It writes to a
			// different dictionary than the one whose keys it iterates, so the enumeration is not
			// disturbed.
			foreach (int key in _stateBackColor.Keys)
			{
				var backColor = _stateBackColor[key];
				// An empty background is passed through as Color.Empty instead of being handed to
				// ColorTool. Every other background gets a foreground from
				// ColorTool.GetContrastBlackOrWhite, computed once here rather than on each
				// lookup.
				_stateForeColor[key] = backColor.IsEmpty ? Color.Empty : ColorTool.GetContrastBlackOrWhite(backColor);
			}
		}

		/// <inheritdoc/>
		public string GetValueText(int value)
		{
			// Invokes the stored delegate to read the resource text at call time. For example, 450
			// returns Resources.ArticleStateRealValuesStored.
			if (_stateText.TryGetValue(value, out var text))
				return text();

			// An unknown code is shown with its number in question marks instead of throwing, for
			// example 999 gives "?999?".
			return string.Format("?{0}?", value);
		}

		/// <inheritdoc/>
		public Color GetValueForeColor(int value)
		{
			// Known codes return the precomputed contrast color, or Color.Empty for STATE_DEFINED.
			// Unknown codes fall through to Color.Empty as well.
			if (_stateForeColor.TryGetValue(value, out var foreColor))
				return foreColor;

			return Color.Empty;
		}

		/// <inheritdoc/>
		public Color GetValueBackColor(int value)
		{
			if (_stateBackColor.TryGetValue(value, out var backColor))
				return backColor;

			// Unknown codes get no background, matching the fallback used for STATE_DEFINED.
			return Color.Empty;
		}

		/// <inheritdoc/>
		public bool IsPossibleSetFabricationHold(int value)
		{
			// This and the three checks below return false for every value, known or unknown. With
			// this handler, no fabrication hold, quality check hold set or reset, or scrap is ever
			// offered.
			return false;
		}

		/// <inheritdoc/>
		public bool IsPossibleSetQualityCheckHold(int value)
		{
			return false;
		}

		/// <inheritdoc/>
		public bool IsPossibleResetQualityCheckHold(int value)
		{
			return false;
		}

		/// <inheritdoc/>
		public bool IsPossibleScrap(int value)
		{
			return false;
		}
	}
}
