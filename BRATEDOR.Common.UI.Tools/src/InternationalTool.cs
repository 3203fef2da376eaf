using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace BRATEDOR.Common.UI.Tools
{
	public static class InternationalTool
	{
        private static readonly Dictionary<LanguageId, string> LangCodeMapping;

		static InternationalTool()
		{
			LangCodeMapping = new Dictionary<LanguageId, string>
            {
				{LanguageId.German,          "de-DE" },
				{LanguageId.French,          "fr-FR" },
				{LanguageId.Italian,         "it-IT" },
				{LanguageId.Hungarian,       "hu-HU" },
				{LanguageId.Spanish,         "es-ES" },
				{LanguageId.Dutch,           "nl-NL" },
				{LanguageId.Swedish,         "sv-SE" },
				{LanguageId.Polish,          "pl-PL" },
				{LanguageId.Danish,          "da-DK" },
				{LanguageId.Russian,         "ru-RU" },
				{LanguageId.Portugese,       "pt-PT" },
				{LanguageId.English,         "en-US" },
				{LanguageId.Chinese,         "zh-Hans" },
				{LanguageId.Slovak,          "sk-SK" },
				{LanguageId.Korean,          "ko-KR" },
            };
		}

		public static string GetLanguageCode(LanguageId languageId)
		{
			return LangCodeMapping.TryGetValue(languageId, out var result) ? result : null;
		}

		public static string GetShortLanguageCode(LanguageId languageId)
		{
			// For a language with no entry this returns null. For Chinese it returns "zh".
			return GetLanguageCode(languageId)?.Substring(0, 2);
		}

		public static LanguageId GetCurrentLanguage()
		{
			return GetLanguage(Thread.CurrentThread.CurrentUICulture);
		}

		public static LanguageId GetLanguage(CultureInfo culture)
		{
			return GetLanguageFromCode(culture.Name);
		}

		public static LanguageId GetLanguageFromCode(string code)
		{
			try
			{
				// "zh-CHS" is mapped to "zh-Hans" so it matches the Chinese entry.
				if (code == "zh-CHS")
					code = "zh-Hans";
				// Every code except zh-Hans is cut to its two-letter language part, so "de-AT"
				// maps to German. A code shorter than two characters throws
				// ArgumentOutOfRangeException, which lands in the catch below.
				if (code != "zh-Hans")
					code = code.Substring(0, 2);
				// Matches on prefix, so "de" finds "de-DE" and "zh-Hans" finds itself. First
				// throws when nothing matches, and that lands in the catch below.
				var pair = LangCodeMapping.First(p => p.Value.StartsWith(code, StringComparison.InvariantCultureIgnoreCase));
				return pair.Key;
			}
			catch (Exception e) when (e is InvalidOperationException || e is ArgumentOutOfRangeException)
			{
				// Any code with no entry in the table falls back to English.
				return LanguageId.English;
			}
		}

		public static CultureInfo GetCultureInfoByLanguage(LanguageId languageId)
		{
			// For a language with no entry the code is null, and the CultureInfo constructor then
			// throws.
			return new CultureInfo(GetLanguageCode(languageId));
		}

		public static CultureInfo GetNeutralCultureInfoByLanguage(LanguageId languageId)
		{
			return new CultureInfo(GetShortLanguageCode(languageId));
		}

		/// <summary>
		/// Only the UI culture of the current thread changes. The previous culture is returned so
		/// the caller can restore it.
		/// </summary>
		public static CultureInfo SetCultureInfoByLanguage(LanguageId languageId)
		{
			var oldCulture = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentUICulture = GetCultureInfoByLanguage(languageId);
			return oldCulture;
		}
	}
}
