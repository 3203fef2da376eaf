/*
 * Turns the Unit enum into display text and recognizes unit text typed by a user. Short symbols
 * and long names come from localized resources, so their content follows the resource culture.
 * GetShortText with a SuperAndSubScriptFormat rewrites superscript digits in the short symbol, and
 * GetCapLongText capitalizes the long name through FirstLetterToUpper. For parsing, IsUnitText
 * compares lowercased input with the lowercased localized symbol and with fixed fallbacks.
 * GetValidParseUnitTexts lists candidate texts per unit, starting with the localized symbol. A
 * unit missing from a switch raises ArgumentException.
 */
using System;
using System.Collections.Generic;

namespace BRATEDOR.Common.Globalization.Units
{
	public static class UnitExtension
	{
		/// <summary>
		/// Fetches the localized symbol first, then adapts only the ² and ³ characters; other
		/// characters are left as they are.
		/// </summary>
		public static string GetShortText(this Unit unit, SuperAndSubScriptFormat superAndSubScriptFormat)
		{
			string shortText = unit.GetShortText();
			switch (superAndSubScriptFormat)
			{
			// Allowed returns the resource symbol untouched, superscripts included.
			case SuperAndSubScriptFormat.Allowed:
				return shortText;
			// Plain-text form: a symbol such as "m²" becomes "m2", matching the digit spellings
			// accepted when parsing.
			case SuperAndSubScriptFormat.NotAllowed:
				shortText = shortText.Replace('²', '2');
				shortText = shortText.Replace('³', '3');
				return shortText;
			// HTML form: "m³" becomes "m<sup>3</sup>". The string overloads of Replace are needed
			// here because each replacement is longer than one character.
			case SuperAndSubScriptFormat.Html:
				shortText = shortText.Replace("²", "<sup>2</sup>");
				shortText = shortText.Replace("³", "<sup>3</sup>");
				return shortText;
			// An enum value with no case here, for example one cast from an integer, ends up at
			// this throw.
			default:
				throw new ArgumentException($"SuperAndSubScriptFormat {superAndSubScriptFormat} not implemented in {"GetShortText"}!");
			}
		}

		/// <summary>
		/// Returns the localized symbol for each unit. FootShort and InchShort are fixed as the
		/// apostrophe and the double quote, so they do not vary with culture.
		/// </summary>
		public static string GetShortText(this Unit unit)
		{
			switch (unit)
			{
			case Unit.Meter:
				return Properties.Resources.StrUnitMeter;
			case Unit.DeciMeter:
				return Properties.Resources.StrUnitDeciMeter;
			case Unit.CentiMeter:
				return Properties.Resources.StrUnitCentiMeter;
			case Unit.MilliMeter:
				return Properties.Resources.StrUnitMilliMeter;
			case Unit.Foot:
				return Properties.Resources.StrUnitFoot;
			case Unit.FootShort:
				return "'";
			case Unit.Inch:
				return Properties.Resources.StrUnitInch;
			case Unit.InchShort:
				return "\"";
			case Unit.Meter2:
				return Properties.Resources.StrUnitMeter2;
			case Unit.SquareFoot:
				return Properties.Resources.StrUnitSquareFoot;
			case Unit.Foot2:
				return Properties.Resources.StrUnitFoot2;
			case Unit.Meter2PerHour:
				return Properties.Resources.StrUnitMeter2PerHour;
			case Unit.Foot2PerHour:
				return Properties.Resources.StrUnitFoot2PerHour;
			case Unit.HoursPerMeter2:
				return Properties.Resources.StrUnitHoursPerMeter2;
			case Unit.HoursPerFoot2:
				return Properties.Resources.StrUnitHoursPerFoot2;
			case Unit.Meter3:
				return Properties.Resources.StrUnitMeter3;
			case Unit.Liter:
				return Properties.Resources.StrUnitLiter;
			case Unit.Foot3:
				return Properties.Resources.StrUnitFoot3;
			case Unit.Gram:
				return Properties.Resources.StrUnitGram;
			case Unit.Kilogram:
				return Properties.Resources.StrUnitKilogram;
			case Unit.Tonne:
				return Properties.Resources.StrUnitTonne;
			case Unit.Pound:
				return Properties.Resources.StrUnitPound;
			case Unit.KilogramPerMeter2:
				return Properties.Resources.StrUnitKilogramPerMeter2;
			case Unit.PoundPerFoot2:
				return Properties.Resources.StrUnitPoundPerFoot2;
			case Unit.Newton:
				return Properties.Resources.StrUnitNewton;
			case Unit.KiloNewton:
				return Properties.Resources.StrUnitKiloNewton;
			case Unit.Kip:
				return Properties.Resources.StrUnitKip;
			default:
				throw new ArgumentException($"Unit {unit} not implemented in {"GetShortText"}!");
			}
		}

		/// <summary>
		/// A null long name stays null, since FirstLetterToUpper passes null through.
		/// </summary>
		public static string GetCapLongText(this Unit unit)
		{
			return unit.GetLongText().FirstLetterToUpper();
		}

		/// <summary>
		/// Units without a long name in this switch, such as FootShort and InchShort, fall to the
		/// default and throw ArgumentException.
		/// </summary>
		public static string GetLongText(this Unit unit)
		{
			switch (unit)
			{
			case Unit.Meter:
				return Properties.Resources.StrUnitName_Meter;
			case Unit.DeciMeter:
				return Properties.Resources.StrUnitName_DeciMeter;
			case Unit.CentiMeter:
				return Properties.Resources.StrUnitName_CentiMeter;
			case Unit.MilliMeter:
				return Properties.Resources.StrUnitName_MilliMeter;
			case Unit.Foot:
				return Properties.Resources.StrUnitName_Foot;
			case Unit.Inch:
				return Properties.Resources.StrUnitName_Inch;
			case Unit.Meter2:
				return Properties.Resources.StrUnitName_Meter2;
			case Unit.SquareFoot:
				return Properties.Resources.StrUnitName_SquareFoot;
			case Unit.Foot2:
				return Properties.Resources.StrUnitName_Foot2;
			case Unit.Meter2PerHour:
				return Properties.Resources.StrUnitName_Meter2PerHour;
			case Unit.Foot2PerHour:
				return Properties.Resources.StrUnitName_Foot2PerHour;
			case Unit.HoursPerMeter2:
				return Properties.Resources.StrUnitName_HoursPerMeter2;
			case Unit.HoursPerFoot2:
				return Properties.Resources.StrUnitName_HoursPerFoot2;
			case Unit.Meter3:
				return Properties.Resources.StrUnitName_Meter3;
			case Unit.Liter:
				return Properties.Resources.StrUnitName_Liter;
			case Unit.Foot3:
				return Properties.Resources.StrUnitName_Foot3;
			case Unit.Kilogram:
				return Properties.Resources.StrUnitName_Kilogram;
			case Unit.Tonne:
				return Properties.Resources.StrUnitName_Tonne;
			case Unit.Pound:
				return Properties.Resources.StrUnitName_Pound;
			case Unit.KilogramPerMeter2:
				return Properties.Resources.StrUnitName_KilogramPerMeter2;
			case Unit.PoundPerFoot2:
				return Properties.Resources.StrUnitName_PoundPerFoot2;
			case Unit.Newton:
				return Properties.Resources.StrUnitName_Newton;
			case Unit.KiloNewton:
				return Properties.Resources.StrUnitName_KiloNewton;
			case Unit.Kip:
				return Properties.Resources.StrUnitName_Kip;
			default:
				throw new ArgumentException($"Unit {unit} not implemented in {"GetLongText"}!");
			}
		}

		/// <summary>
		/// Both the input and the localized symbol are lowercased with the current culture, and the
		/// fixed fallbacks are already written in lowercase, so case in the input does not matter.
		/// The input must not be null, because ToLower is called on it first. For example, "M2"
		/// with Unit.Meter2 becomes "m2" and matches the last fallback even if the localized symbol
		/// differs.
		/// </summary>
		public static bool IsUnitText(this Unit unit, string s)
		{
			s = s.ToLower();
			switch (unit)
			{
			case Unit.Meter:
				// Each single-spelling case tries the localized symbol first, then one fixed
				// lowercase abbreviation; either match returns true.
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "m";
				}
				return true;
			case Unit.DeciMeter:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "dm";
				}
				return true;
			case Unit.CentiMeter:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "cm";
				}
				return true;
			case Unit.MilliMeter:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "mm";
				}
				return true;
			case Unit.Foot:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "ft";
				}
				return true;
			case Unit.FootShort:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "'";
				}
				return true;
			case Unit.Inch:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "in";
				}
				return true;
			case Unit.InchShort:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "\"";
				}
				return true;
			case Unit.Meter2:
				// Square and cube units accept four spellings: the localized symbol, that symbol
				// with ² or ³ turned into digits, a fixed form with the superscript, and a fixed
				// form with the digit.
				if (!(s == unit.GetShortText().ToLower()) && !(s == unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower()) && !(s == "m²"))
				{
					return s == "m2";
				}
				return true;
			case Unit.SquareFoot:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "sq ft";
				}
				return true;
			case Unit.Foot2:
				if (!(s == unit.GetShortText().ToLower()) && !(s == unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower()) && !(s == "ft²"))
				{
					return s == "ft2";
				}
				return true;
			// These per-hour units accept only the localized symbol and the superscript spelling,
			// while GetValidParseUnitTexts also lists digit spellings such as "m2/h" for them.
			case Unit.Meter2PerHour:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "m²/h";
				}
				return true;
			case Unit.Foot2PerHour:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "ft²/h";
				}
				return true;
			case Unit.HoursPerMeter2:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "h/m²";
				}
				return true;
			case Unit.HoursPerFoot2:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "h/ft²";
				}
				return true;
			case Unit.Meter3:
				if (!(s == unit.GetShortText().ToLower()) && !(s == unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower()) && !(s == "m³"))
				{
					return s == "m3";
				}
				return true;
			case Unit.Liter:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "l";
				}
				return true;
			case Unit.Foot3:
				if (!(s == unit.GetShortText().ToLower()) && !(s == unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower()) && !(s == "ft³"))
				{
					return s == "ft3";
				}
				return true;
			case Unit.Gram:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "g";
				}
				return true;
			case Unit.Kilogram:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "kg";
				}
				return true;
			case Unit.Tonne:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "t";
				}
				return true;
			case Unit.Pound:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "lb";
				}
				return true;
			case Unit.KilogramPerMeter2:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "kg/m²";
				}
				return true;
			case Unit.PoundPerFoot2:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "lb/ft²";
				}
				return true;
			case Unit.Newton:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "n";
				}
				return true;
			case Unit.KiloNewton:
				if (!(s == unit.GetShortText().ToLower()))
				{
					return s == "kn";
				}
				return true;
			case Unit.Kip:
				// Kip accepts both the singular and the plural word besides the localized symbol.
				if (!(s == unit.GetShortText().ToLower()) && !(s == "kip"))
				{
					return s == "kips";
				}
				return true;
			default:
				throw new ArgumentException($"Unit {unit} not implemented in {"IsUnitText"}!");
			}
		}

		/// <summary>
		/// Lists the same kinds of candidate texts that IsUnitText checks: the localized symbol
		/// first, then fixed fallbacks. Because this is an iterator, nothing runs until enumeration
		/// starts, so an unsupported unit throws ArgumentException on the first MoveNext rather
		/// than at the call. An entry can repeat when the localized symbol equals a fallback, for
		/// example if the resource text for Unit.Meter were "m".
		/// </summary>
		public static IEnumerable<string> GetValidParseUnitTexts(this Unit unit)
		{
			Unit unit2 = unit;
			switch (unit2)
			{
			case Unit.Meter:
				yield return unit.GetShortText().ToLower();
				yield return "m";
				break;
			case Unit.DeciMeter:
				yield return unit.GetShortText().ToLower();
				yield return "dm";
				break;
			case Unit.CentiMeter:
				yield return unit.GetShortText().ToLower();
				yield return "cm";
				break;
			case Unit.MilliMeter:
				yield return unit.GetShortText().ToLower();
				yield return "mm";
				break;
			case Unit.Foot:
				yield return unit.GetShortText().ToLower();
				yield return "ft";
				break;
			case Unit.FootShort:
				yield return unit.GetShortText().ToLower();
				yield return "'";
				break;
			case Unit.Inch:
				yield return unit.GetShortText().ToLower();
				yield return "in";
				break;
			case Unit.InchShort:
				yield return unit.GetShortText().ToLower();
				yield return "\"";
				break;
			case Unit.Meter2:
				yield return unit.GetShortText().ToLower();
				// Superscript-free localized form, so text typed with a digit instead of ² still
				// has a candidate even when the culture's symbol differs from "m2".
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "m²";
				yield return "m2";
				break;
			case Unit.SquareFoot:
				yield return unit.GetShortText().ToLower();
				yield return "sq ft";
				break;
			case Unit.Foot2:
				yield return unit.GetShortText().ToLower();
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "ft²";
				yield return "ft2";
				break;
			// Rate units list the localized symbol, its superscript-free form and both fixed
			// spellings, four entries in all.
			case Unit.Meter2PerHour:
				yield return unit.GetShortText().ToLower();
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "m²/h";
				yield return "m2/h";
				break;
			case Unit.Foot2PerHour:
				yield return unit.GetShortText().ToLower();
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "ft²/h";
				yield return "ft2/h";
				break;
			case Unit.HoursPerMeter2:
				yield return unit.GetShortText().ToLower();
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "h/m²";
				yield return "h/m2";
				break;
			case Unit.HoursPerFoot2:
				yield return unit.GetShortText().ToLower();
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "h/ft²";
				yield return "h/ft2";
				break;
			case Unit.Meter3:
				yield return unit.GetShortText().ToLower();
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "m³";
				yield return "m3";
				break;
			case Unit.Liter:
				yield return unit.GetShortText().ToLower();
				yield return "l";
				break;
			case Unit.Foot3:
				yield return unit.GetShortText().ToLower();
				yield return unit.GetShortText(SuperAndSubScriptFormat.NotAllowed).ToLower();
				yield return "ft³";
				yield return "ft3";
				break;
			case Unit.Gram:
				yield return unit.GetShortText().ToLower();
				yield return "g";
				break;
			case Unit.Kilogram:
				yield return unit.GetShortText().ToLower();
				yield return "kg";
				break;
			case Unit.Tonne:
				yield return unit.GetShortText().ToLower();
				yield return "t";
				break;
			case Unit.Pound:
				yield return unit.GetShortText().ToLower();
				yield return "lb";
				break;
			case Unit.KilogramPerMeter2:
				yield return unit.GetShortText().ToLower();
				yield return "kg/m²";
				break;
			case Unit.PoundPerFoot2:
				yield return unit.GetShortText().ToLower();
				yield return "lb/ft²";
				break;
			case Unit.Newton:
				yield return unit.GetShortText().ToLower();
				yield return "N";
				break;
			case Unit.KiloNewton:
				yield return unit.GetShortText().ToLower();
				yield return "kN";
				break;
			// Kip yields three candidates: the localized symbol, "kip" and "kips".
			case Unit.Kip:
				yield return unit.GetShortText().ToLower();
				yield return "kip";
				yield return "kips";
				break;
			default:
				throw new ArgumentException($"Unit {unit} not implemented in {"GetValidParseUnitTexts"}!");
			}
		}
	}
}
