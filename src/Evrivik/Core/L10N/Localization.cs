/*
 * Loads localized strings as a per-language overlay on English and formats numbers for display.
 * The singleton constructor maps each file name from GetLanguageCode to a
 * LocalizationDatabaseComponent. Initialize chooses the language saved in PlayerPrefs, or one
 * matching the system language, and starts ChangeLanguage through CoroutineRunner. ChangeLanguage
 * rebuilds localizedValues from English data, overlays the chosen language a frame later and
 * raises LanguageChanged so listeners read GetLocalizedString again. The StringFormat helpers turn
 * park values, currency and percentages into display text.
 */
#region Using Directives

using Evrivik.Core.Utils;
using Evrivik.Core.Database;
using Evrivik.Core.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Evrivik.Core.L10N
{
	/// <summary>
	/// Localization
	/// Builds a dictionary of stringIds localized
	/// in currently selected language
	/// </summary>
	public class Localization : BaseSingleton<Localization>
	{
		public enum Language
		{
			/// <summary>
			/// English shares value 0 with Base, and French through Swedish follow as 1 to 8; these
			/// integers are what PlayerPrefs stores.
			/// </summary>
			Base                                    = 0,
			English                                 = Base,
            French,
            PortugueseBR,
            German,
            Spanish, 
            Dutch,
            Russian,
            Italian,
            Swedish,

            /// <summary>
            /// Count (9) and None (10) are not languages, and GetLanguageCode maps both to the
            /// English file name.
            /// </summary>
            Count,
            None,
		}

		// Constants
		public const string LANGUAGE_CODE_ENGLISH = "en";
		public const string LANGUAGE_CODE_FRENCH = "fr";
        public const string LANGUAGE_CODE_PORTUGUESE_BR = "ptBR";
        public const string LANGUAGE_CODE_GERMAN = "de";
        public const string LANGUAGE_CODE_SPANISH = "es";
        public const string LANGUAGE_CODE_DUTCH = "nl";
        public const string LANGUAGE_CODE_RUSSIAN = "ru";
        public const string LANGUAGE_CODE_ITALIAN = "it";
        public const string LANGUAGE_CODE_SWEDISH = "sv";

        /// <summary>
        /// Prefix of the keys in localizationComponentMap, e.g. German becomes "L10N_de".
        /// </summary>
        public const string LANGUAGE_FILE_NAME_PREFIX = "L10N_";

        public const string LANGUAGE_SETTING_KEY = "CurrentLanguage";

		private Language						currentLanguage;
        /// <summary>
        /// Replaced with a new dictionary on every language change; it holds English entries
        /// overwritten by those of the chosen language.
        /// </summary>
        private Dictionary<String, String>      localizedValues;

        /// <summary>
        /// Filled in the constructor with one component per language, keyed by the same names
        /// GetLanguageCode returns.
        /// </summary>
        private Dictionary<string, LocalizationDatabaseComponent> localizationComponentMap;

        /// <summary>
        /// True while ChangeLanguage runs, including the frame in which only English strings are
        /// loaded.
        /// </summary>
        public bool IsLoadingLanguage = false;

		// Singleton Constructor
		public Localization()
		{
			// Map language codes to L10N database components
			localizationComponentMap = new Dictionary<string, LocalizationDatabaseComponent>
			{
				[GetLanguageCode(Language.English)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.English)),
                [GetLanguageCode(Language.French)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.French)),
                [GetLanguageCode(Language.PortugueseBR)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.PortugueseBR)),
                [GetLanguageCode(Language.German)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.German)),
                [GetLanguageCode(Language.Spanish)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.Spanish)),
                [GetLanguageCode(Language.Dutch)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.Dutch)),
                [GetLanguageCode(Language.Russian)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.Russian)),
                [GetLanguageCode(Language.Italian)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.Italian)),
                [GetLanguageCode(Language.Swedish)] = new LocalizationDatabaseComponent(GetLanguageCode(Language.Swedish)),
            };

            // Init dictionary for localized strings
            localizedValues = new Dictionary<String, String>();

            // Init current language
            currentLanguage = Language.None;
		}

		// Properties
		public Language CurrentLanguage
		{
            get { return currentLanguage; }
            // Writing through this setter persists the value, so assignments to the field itself,
            // as in Initialize, are not saved.
            private set
            {
                currentLanguage = value;
                PlayerPrefs.SetInt(LANGUAGE_SETTING_KEY, (int)currentLanguage);
            }
		}

		// Initialize
		public override void Initialize()
		{
			base.Initialize();

            // Load saved language setting
            int savedLanguage = PlayerPrefs.GetInt(LANGUAGE_SETTING_KEY, -1);
            Language language = Language.None;

            // First time; language hasn't been saved;
            // choose the language to match the system language
            if (savedLanguage == -1)
            {
                SystemLanguage sysLang = Application.systemLanguage;
                switch (sysLang)
                {
                    case SystemLanguage.French:         language = Language.French; break;
                    // Any Portuguese system language selects the Brazilian variant, and unlisted
                    // languages fall back to English.
                    case SystemLanguage.Portuguese:     language = Language.PortugueseBR; break; 
                    case SystemLanguage.German:         language = Language.German; break;
                    case SystemLanguage.Spanish:        language = Language.Spanish; break;
                    case SystemLanguage.Dutch:          language = Language.Dutch; break;
                    case SystemLanguage.Russian:        language = Language.Russian; break;
                    case SystemLanguage.Italian:        language = Language.Italian; break;
                    case SystemLanguage.Swedish:        language = Language.Swedish; break;
                    default:                            language = Language.English; break;
                }
            }
            // Language is known, set it
            else
            {
                // The stored integer is cast straight back to the enum value that CurrentLanguage
                // saved.
                language = (Language)savedLanguage;
            }

            // Force change language to load language data
            currentLanguage = Language.None;
            // Resetting to None lets ChangeLanguage's inequality check pass even when the chosen
            // language equals the current one; loading then finishes on later frames, not inside
            // Initialize.
            CoroutineRunner.RunCoroutine(ChangeLanguage(language));
		}

		// String Id -> Localized string
		public string GetLocalizedString(string stringId)
		{
            // A missing id returns an empty string rather than the id, so unknown ids show as
            // blank text.
            if (!localizedValues.TryGetValue(stringId, out string val))
            {
                return String.Empty;
            }

            return val;
		}

		public string GetLocalizedString(string stringId, params object[] args)
		{
            // Get the base string before formatting
			string unformattedString = GetLocalizedString(stringId);

			// Counts '{' characters: "Hi {0}, you have {1} coins" splits into three pieces, giving
			// 2. A repeated "{0} {0}" also counts 2, so it needs two arguments.
			int numberOfParams = unformattedString.Split('{').Length - 1;
			if (args.Length != numberOfParams)
			{
				Debug.LogError("[Localization] - stringId " + stringId + " has " + numberOfParams + " parameter(s) where code expects " + args.Length + ".");
                // On a mismatch the raw string is returned with its placeholders still in it.
                return unformattedString;
			}

            return String.Format(unformattedString, args);
        }

        // Change language
		public IEnumerator ChangeLanguage(Language lang)
		{
			// Asking for the current language does nothing and raises no event.
			if(currentLanguage != lang)
			{
                IsLoadingLanguage = true;

				// Saved to PlayerPrefs before loading begins.
				CurrentLanguage = lang;

				// Always load English first
				var component = localizationComponentMap[GetLanguageCode(Language.English)];
                // Copying into a new dictionary keeps the overlay writes below from touching the
                // English component's data.
                localizedValues = new Dictionary<String, String>(component.TypedData);
				
				// Waiting a frame splits the load, and during that frame lookups return English
				// text.
				yield return null;
				
				// Load language strings
				if(currentLanguage != Language.English)
				{
					component = localizationComponentMap[GetLanguageCode(lang)];
                    var keyValuePairs = component.TypedData;
					
					foreach(var kp in keyValuePairs)
					{
                        // Indexer assignment overwrites English entries and adds new keys, so ids
                        // the language lacks keep their English text.
                        localizedValues[kp.Key] = kp.Value;
					}
				}
				
				// Listeners such as LocalizedText reapply their text on this event.
				Evrivik.Core.Events.EventRelay.Dispatch<LocalizationEvent>(LocalizationEvent.LanguageChanged, null);
				IsLoadingLanguage = false;
			}
		}

        // Park value -> short string with K / M suffix
        public string StringFormatParkValue(float parkValue, bool dropDecimal = false)
        {
            // Values under 1000, negatives included, are only rounded, e.g. 742.4 gives "742".
            if (parkValue < 1000f)
            {
                return Mathf.RoundToInt(parkValue).ToString();
            }

            string formattedValue = String.Empty;
            int thousandsCount = 0;
            // Each division by 1000 counts one suffix step: 2,500 becomes 2.5 after one step, and
            // 3,400,000 becomes 3.4 after two.
            while (parkValue >= 1000f)
            {
                parkValue /= 1000f;
                thousandsCount++;
            }

            // Keeps three significant digits by truncating, not rounding: 1,999 gives 1.999, then
            // Floor(199.9)/100 = 1.99, written "1.99".
            if (parkValue < 10f)
            {
                formattedValue += (Mathf.Floor(parkValue * 100f) / 100f).ToString(".00");
            }
            else if (parkValue < 100f)
            {
                formattedValue += (Mathf.Floor(parkValue * 10f) / 10f).ToString(".0");
            }
            else
            {
                formattedValue += Mathf.Floor(parkValue).ToString("0");
            }

            // Trim trailing zeros and decimal point
            while (formattedValue.Contains(".") && (dropDecimal || formattedValue.EndsWith("0") || formattedValue.EndsWith(".")))
            {
                // "2.50" loses its trailing zero to give "2.5", and "10.0" loses "0" and then "."
                // to give "10". With dropDecimal every character from the point on is removed, so
                // "2.50" becomes "2".
                formattedValue = formattedValue.Substring(0, formattedValue.Length - 1);
            }

            // One step adds K and two or more add M, so 2,500 gives "2.5K" and 3,400,000 gives
            // "3.4M".
            if (thousandsCount >= 2)
            {
                formattedValue += "M";
            }
            else if (thousandsCount == 1)
            {
                formattedValue += "K";
            }

            return formattedValue;
        }

        // Currency value -> string with thousands separators
        public string StringFormatGameCurrency(float currencyValue)
        {
            if (currencyValue < 1000f)
            {
                return Mathf.RoundToInt(currencyValue).ToString();
            }

            // Rounded first, so 1234.6 becomes 1235 before grouping.
            int remainingValue = Mathf.RoundToInt(currencyValue);
            string formattedValue = String.Empty;
            // Builds groups of three digits from the right. For 1,005,020, group 20 becomes "020",
            // then 5 becomes "005" with a comma, giving "005,020", and the last group, 1, is
            // written unpadded, giving "1,005,020".
            while (remainingValue > 0)
            {
                int group = remainingValue % 1000;
                if (formattedValue != String.Empty)
                {
                    formattedValue = "," + formattedValue;
                }

                remainingValue /= 1000;
                // Only the leftmost group skips D3 padding, so the result never starts with zeros.
                if (remainingValue == 0)
                {
                    formattedValue = group.ToString() + formattedValue;
                }
                else
                {
                    formattedValue = group.ToString("D3") + formattedValue;
                }
            }

            return formattedValue;
        }

        public string StringFormatGameCurrencyWithSign(float currencyValue)
        {
            // Appends the sign after a space, e.g. 1500 gives "1,500 $".
            return StringFormatGameCurrency(currencyValue) + " $";
        }

        public string StringFormatPercentage(float percentageValue)
        {
            // Floors the value, so 99.9 shows as "99%".
            return Mathf.FloorToInt(percentageValue).ToString() + "%";
        }

        public string StringFormatIntPercentage(int percentageValue)
        {
            return percentageValue.ToString() + "%";
        }

        // Language -> L10N file name
        public static string GetLanguageCode(Language language)
        {
            // Returns a map key, not a bare code: Swedish gives "L10N_sv", and English or any
            // other value gives "L10N_en".
            string languageCode = LANGUAGE_FILE_NAME_PREFIX;
            switch (language)
            {
                case Language.French:           languageCode += LANGUAGE_CODE_FRENCH; break;
                case Language.PortugueseBR:     languageCode += LANGUAGE_CODE_PORTUGUESE_BR; break;
                case Language.German:           languageCode += LANGUAGE_CODE_GERMAN; break;
                case Language.Spanish:          languageCode += LANGUAGE_CODE_SPANISH; break;
                case Language.Dutch:            languageCode += LANGUAGE_CODE_DUTCH; break;
                case Language.Russian:          languageCode += LANGUAGE_CODE_RUSSIAN; break;
                case Language.Italian:          languageCode += LANGUAGE_CODE_ITALIAN; break;
                case Language.Swedish:          languageCode += LANGUAGE_CODE_SWEDISH; break;
                default:                        languageCode += LANGUAGE_CODE_ENGLISH; break;
            }

            return languageCode;
        }
	}
}
