/*
 * Maps language identifiers to display names for the settings UI. Text logs every request at debug
 * level, then uses a switch to turn the TextType into a string key and resolves it through
 * ResourceSettingHelper.Text; two members return fixed literals instead. Unlike the other resource
 * classes, an unmatched value does not yield an empty string but falls back to the same text as
 * Undefined.
 */
using Tizen.TV.Service.CoBA.Common;

using Tizen;
using ServiceSystemProperty = Tizen.TV.Service.CoBA.Common.FSSystemProperty;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceLanguage
    {
        /// <summary>
        /// Every member has an explicit number, running without gaps from Korean at 0 to Smo at 97.
        /// Because the numbers are written out, a new member can be added at the end with the next
        /// free value without moving the others. Changing an existing number would change what any
        /// stored or cast integer selects.
        /// </summary>
        public enum TextType : int
        {
            /// <summary>
            /// Korean is 0, the default value of the enum, so an uninitialized TextType field
            /// displays the Korean name.
            /// </summary>
            Korean = 0,
            German = 1,
            English = 2,
            Spanish = 3,
            French = 4,
            Japanese = 5,
            /// <summary>
            /// TChinese, Chinese and SChinese are three distinct members, each with its own key.
            /// </summary>
            TChinese = 6,
            Chinese = 7,
            SChinese = 8,
            /// <summary>
            /// Undefined sits at 9 among the languages. It maps to the same key the default branch
            /// uses, so an explicit Undefined and an out-of-range value display identically.
            /// </summary>
            Undefined = 9,
            Italian = 10,
            Russian = 11,
            Dutch = 12,
            Portuguese = 13,
            Swedish = 14,
            Bulgarian = 15,
            Croatian = 16,
            Czech = 17,
            Greek = 18,
            Hungarian = 19,
            Polish = 20,
            Romanian = 21,
            Turkish = 22,
            Danish = 23,
            Finnish = 24,
            Norwegian = 25,
            Serbian = 26,
            Welsh = 27,
            Gaelic = 28,
            Irish = 29,
            /// <summary>
            /// Slovakia (30) and Slovakian (86) are separate members that resolve different string
            /// keys, so they are not interchangeable.
            /// </summary>
            Slovakia = 30,
            Maori = 31,
            /// <summary>
            /// Mandarin and Cantonese sit apart from the three Chinese members and have their own
            /// keys.
            /// </summary>
            Mandarin = 32,
            Cantonese = 33,
            Hindi = 34,
            /// <summary>
            /// Qaa, Qab and Qac resolve to a sequence of three numbered keys rather than to
            /// language-name keys, and Ad resolves to a key of its own.
            /// </summary>
            Qaa = 35,
            Qab = 36,
            Qac = 37,
            Ad = 38,
            Catalan = 39,
            Valenciano = 40,
            Galician = 41,
            Basque = 42,
            Tamil = 43,
            /// <summary>
            /// Auto does not name a language: Text returns the string for the preferred-setting
            /// key.
            /// </summary>
            Auto = 44,
            Estonian = 45,
            Arabic = 46,
            Thai = 47,
            Hebrew = 48,
            Indonesian = 49,
            Vietnamese = 50,
            Afrikaans = 51,
            Zulu = 52,
            Xhosa = 53,
            Yoruba = 54,
            Igbo = 55,
            Hausa = 56,
            Swahili = 57,
            Amharic = 58,
            Lithuanian = 59,
            Latvian = 60,
            Malay = 61,
            Ndebele = 62,
            SohoNorthern = 63,
            SohoSouthern = 64,
            Swati = 65,
            Tsonga = 66,
            Tswana = 67,
            Venda = 68,
            /// <summary>
            /// Multiple maps to a multiple-language string, not to a single language name.
            /// </summary>
            Multiple = 69,
            /// <summary>
            /// Ukraine resolves a country-name key rather than a language key, so its text follows
            /// the country string's localization.
            /// </summary>
            Ukraine = 70,
            Persian = 71,
            Gaa = 72,
            Nzema = 73,
            Dagbani = 74,
            Bengali = 75,
            Telugu = 76,
            Marathi = 77,
            Konkani = 78,
            Gujarati = 79,
            Kannada = 80,
            Malaylam = 81,
            Oriya = 82,
            Punjabi = 83,
            Assmese = 84,
            /// <summary>
            /// Slovenian is numbered 85, but its case sits next to Slovakia in Text's switch.
            /// Switch order has no effect on matching, so the enum order and the case order need
            /// not agree.
            /// </summary>
            Slovenian = 85,
			Slovakian = 86,
            Akan = 87,
            Twi = 88,
            Ewe = 89,
            Kasem = 90,
            /// <summary>
            /// Valsalin888 and Gos return fixed literals rather than localized strings, so they
            /// read the same in every menu language.
            /// </summary>
            Valsalin888 = 91,
            Gos = 92,
            Albanian = 93,
            Macedonian = 94,
            Bosnian = 95,
            /// <summary>
            /// Bosnian and Kazakhstan use keys from a separate hotel-language group.
            /// </summary>
            Kazakhstan = 96,
            Smo = 97,
        }

        /// <summary>
        /// Each call costs one debug log plus one string lookup, and matching goes by value alone.
        /// For example, Text((TextType)44) returns the Auto text, and Text((TextType)98) returns
        /// the Undefined text.
        /// </summary>
        public static string Text(TextType type)
        {
			// The request is logged before the switch, so every call is traced, including those
			// that then reach the default branch and log a second time.
			FSLogger.Debug("ETextType : " + type.ToString());
			
            switch(type)
            {
                case TextType.Korean: return ResourceSettingHelper.Text("SID_LANGUAGE_KOREAN");
                case TextType.German: return ResourceSettingHelper.Text("SID_LANGUAGE_GERMAN");
                case TextType.English: return ResourceSettingHelper.Text("SID_LANGUAGE_ENGLISH");
                case TextType.Spanish: return ResourceSettingHelper.Text("SID_LANGUAGE_SPANISH");
                case TextType.French: return ResourceSettingHelper.Text("SID_LANGUAGE_FRENCH");
                case TextType.Japanese: return ResourceSettingHelper.Text("SID_LANGUAGE_JAPANESE");
                case TextType.TChinese: return ResourceSettingHelper.Text("SID_LANGUAGE_T_CHINESE");
                case TextType.Chinese: return ResourceSettingHelper.Text("SID_LANGUAGE_CHINESE");
                case TextType.SChinese: return ResourceSettingHelper.Text("SID_LANGUAGE_S_CHINESE");
                case TextType.Undefined: return ResourceSettingHelper.Text("SID_UNDEFINED_MALEID");
                case TextType.Italian: return ResourceSettingHelper.Text("SID_LANGUAGE_ITALIAN");
                case TextType.Russian: return ResourceSettingHelper.Text("SID_LANGUAGE_RUSSIAN");
                case TextType.Dutch: return ResourceSettingHelper.Text("SID_LANGUAGE_DUTCH");
                case TextType.Portuguese: return ResourceSettingHelper.Text("SID_LANGUAGE_PORTUGUESE");
                case TextType.Swedish: return ResourceSettingHelper.Text("SID_LANGUAGE_SWEDISH");
                case TextType.Bulgarian: return ResourceSettingHelper.Text("SID_LANGUAGE_BULGARIAN");
                case TextType.Croatian: return ResourceSettingHelper.Text("SID_LANGUAGE_CROATIAN");
                case TextType.Czech: return ResourceSettingHelper.Text("SID_LANGUAGE_CZECH");
                case TextType.Greek: return ResourceSettingHelper.Text("SID_LANGUAGE_GREEK");
                case TextType.Hungarian: return ResourceSettingHelper.Text("SID_LANGUAGE_HUNGARIAN");
                case TextType.Polish: return ResourceSettingHelper.Text("SID_LANGUAGE_POLISH");
                case TextType.Romanian: return ResourceSettingHelper.Text("SID_LANGUAGE_ROMANIAN");
                case TextType.Turkish: return ResourceSettingHelper.Text("SID_LANGUAGE_TURKISH");
                case TextType.Danish: return ResourceSettingHelper.Text("SID_LANGUAGE_DANISH");
                case TextType.Finnish: return ResourceSettingHelper.Text("SID_LANGUAGE_FINNISH");
                case TextType.Norwegian: return ResourceSettingHelper.Text("SID_LANGUAGE_NORWEGIAN");
                case TextType.Serbian: return ResourceSettingHelper.Text("SID_LANGUAGE_SERBIAN");
                case TextType.Welsh: return ResourceSettingHelper.Text("SID_LANGUAGE_WELSH");
                case TextType.Gaelic: return ResourceSettingHelper.Text("SID_LANGUAGE_GAELIC");
                case TextType.Irish: return ResourceSettingHelper.Text("SID_LANGUAGE_IRISH");
                case TextType.Slovenian: return ResourceSettingHelper.Text("COM_TV_SID_SLOVENIAN");
                case TextType.Slovakia: return ResourceSettingHelper.Text("COM_SID_LANGUAGE_SLOVAKIAN");
                case TextType.Maori: return ResourceSettingHelper.Text("SID_LANGUAGE_MAORI");
                case TextType.Mandarin: return ResourceSettingHelper.Text("SID_LANGUAGE_MANDARIN");
                case TextType.Cantonese: return ResourceSettingHelper.Text("SID_LANGUAGE_CANTONESE");
                case TextType.Hindi: return ResourceSettingHelper.Text("SID_LANGUAGE_HINDI");
                case TextType.Qaa: return ResourceSettingHelper.Text("SID_VO_1ST");
                case TextType.Qab: return ResourceSettingHelper.Text("SID_VO_2ND");
                case TextType.Qac: return ResourceSettingHelper.Text("SID_VO_3TH");
                case TextType.Ad: return ResourceSettingHelper.Text("SID_AD_PREMIX");
                case TextType.Catalan: return ResourceSettingHelper.Text("SID_LANGUAGE_CATALAN");
                case TextType.Valenciano: return ResourceSettingHelper.Text("SID_LANGUAGE_VALENCIANO");
                case TextType.Galician: return ResourceSettingHelper.Text("SID_LANGUAGE_GALICIAN");
                case TextType.Basque: return ResourceSettingHelper.Text("SID_LANGUAGE_BASQUE");
                // From Tamil onward, many keys drop the common SID_LANGUAGE_ pattern. Keys are not
                // derived from member names, so each case must name its key exactly as it appears
                // in the string resources.
                case TextType.Tamil: return ResourceSettingHelper.Text("TV_SID_TAMIL");
                case TextType.Auto: return ResourceSettingHelper.Text("SID_PREFERRED");
                case TextType.Estonian: return ResourceSettingHelper.Text("SID_ESTONIAN");
                case TextType.Arabic: return ResourceSettingHelper.Text("SID_ARABIC");
                case TextType.Thai: return ResourceSettingHelper.Text("SID_THAI");
                case TextType.Hebrew: return ResourceSettingHelper.Text("SID_HEBREW");
                case TextType.Indonesian: return ResourceSettingHelper.Text("SID_INDONESIAN");
                case TextType.Vietnamese: return ResourceSettingHelper.Text("SID_VIETNAMESE");
                case TextType.Afrikaans: return ResourceSettingHelper.Text("SID_AFRIKAANS");
                case TextType.Zulu: return ResourceSettingHelper.Text("SID_ZULU");
                case TextType.Xhosa: return ResourceSettingHelper.Text("SID_XHOSA");
                case TextType.Yoruba: return ResourceSettingHelper.Text("SID_YORUBA");
                case TextType.Igbo: return ResourceSettingHelper.Text("SID_IGBO");
                case TextType.Hausa: return ResourceSettingHelper.Text("SID_HAUSA");
                case TextType.Swahili: return ResourceSettingHelper.Text("SID_SWAHILI");
                case TextType.Amharic: return ResourceSettingHelper.Text("SID_AMHARIC");
                case TextType.Lithuanian: return ResourceSettingHelper.Text("SID_LITHUANIAN");
                case TextType.Latvian: return ResourceSettingHelper.Text("SID_LATVIAN");
                // Malay and Persian use keys with a different prefix from their neighbours. The
                // helper resolves each key as written, so the prefix must match the string
                // resource exactly.
                case TextType.Malay: return ResourceSettingHelper.Text("COM_BDP_SID_LANGUAGE_MALAY");
                case TextType.Ndebele: return ResourceSettingHelper.Text("TV_SID_NDEBELE");
                case TextType.SohoNorthern: return ResourceSettingHelper.Text("TV_SID_SOTHO_NORTHERN");
                case TextType.SohoSouthern: return ResourceSettingHelper.Text("TV_SID_SOTHO_SOUTHERN");
                case TextType.Swati: return ResourceSettingHelper.Text("TV_SID_SWATI");
                case TextType.Tsonga: return ResourceSettingHelper.Text("TV_SID_TSONGA");
                case TextType.Tswana: return ResourceSettingHelper.Text("TV_SID_TSWANA");
                case TextType.Venda: return ResourceSettingHelper.Text("TV_SID_VENDA");
                case TextType.Multiple: return ResourceSettingHelper.Text("TV_SID_MULTIPLE_LANGUAGE");
                case TextType.Ukraine: return ResourceSettingHelper.Text("SID_COUNTRY_UKRAINE");
				case TextType.Persian: return ResourceSettingHelper.Text("COM_BDP_SID_LANGUAGE_PERSIAN");
                case TextType.Gaa: return ResourceSettingHelper.Text("TV_SID_LANGUAGE_GAA");
                case TextType.Nzema: return ResourceSettingHelper.Text("TV_SID_LANGUAGE_NZEMA");
                case TextType.Dagbani: return ResourceSettingHelper.Text("TV_SID_LANGUAGE_DAGBANI");
                case TextType.Bengali: return ResourceSettingHelper.Text("TV_SID_LAN_BENGALI");
                case TextType.Telugu: return ResourceSettingHelper.Text("TV_SID_LAN_TELUGU");
                case TextType.Marathi: return ResourceSettingHelper.Text("TV_SID_LAN_MARATHI");
                case TextType.Konkani: return ResourceSettingHelper.Text("TV_SID_LAN_KONKANI");
                case TextType.Gujarati: return ResourceSettingHelper.Text("TV_SID_LAN_GUJARATI");
                case TextType.Kannada: return ResourceSettingHelper.Text("TV_SID_LAN_KANNADA");
                case TextType.Malaylam: return ResourceSettingHelper.Text("TV_SID_LAN_MALAYALAM");
                case TextType.Oriya: return ResourceSettingHelper.Text("TV_SID_LAN_ORIYA");
                case TextType.Punjabi: return ResourceSettingHelper.Text("TV_SID_LAN_PUNJABI");
                case TextType.Assmese: return ResourceSettingHelper.Text("TV_SID_LAN_ASSMESE");
                case TextType.Slovakian: return ResourceSettingHelper.Text("SID_LANGUAGE_SLOVAKIAN");
                case TextType.Akan: return ResourceSettingHelper.Text("TV_SID_LANGUAGE_AKAN");
                case TextType.Twi: return ResourceSettingHelper.Text("TV_SID_LANGUAGE_TWI");
                case TextType.Ewe: return ResourceSettingHelper.Text("TV_SID_LANGUAGE_EWE");
                case TextType.Kasem: return ResourceSettingHelper.Text("TV_SID_LANGUAGE_KASEM");
                // These two cases bypass ResourceSettingHelper.Text entirely, so no string
                // resource is needed for them.
                case TextType.Valsalin888: return "888";
                case TextType.Gos: return "GOS";
                case TextType.Albanian: return ResourceSettingHelper.Text("COM_TV_SID_ALBANIAN");
                case TextType.Macedonian: return ResourceSettingHelper.Text("COM_TV_SID_MACEDONIAN");
                case TextType.Bosnian: return ResourceSettingHelper.Text("TV_SID_HOTEL_LANGUAGE_BOSNIAN");
                case TextType.Kazakhstan: return ResourceSettingHelper.Text("TV_SID_HOTEL_LANGUAGE_KAZAKH");
				// Smo, the last member at 97, resolves a Samoan-language key, so the member name
				// and the key name differ; the lookup goes by the case, not by the name.
				case TextType.Smo: return ResourceSettingHelper.Text("SID_LANGUAGE_SAMOAN");
                // Every named member has its own case, so this branch is reached only for integers
                // outside 0 to 97 cast to TextType. It returns the Undefined text, so callers get
                // the same label as Undefined instead of an empty string.
                default:
					FSLogger.Debug("Wrong type !!! : " + type.ToString());
					return ResourceSettingHelper.Text("SID_UNDEFINED_MALEID");
            };
        }
    }
}
