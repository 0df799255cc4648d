/*
 * Loads per-language string tables from JSON files named after a language code and looks up text
 * in them by a string id. A single shared instance keeps the tables in a dictionary keyed by
 * language. Init records the directory and the default language and loads that language's file.
 * GetText serves text from a loaded table, or loads another language's file the first time that
 * language is requested. Locale strings are cut at '.' and '@' before being used as keys or file
 * names, and TizenToDotnetLocale turns the system menu language into a hyphenated culture-style
 * name.
 */
using System;
using LitJson;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.System;

namespace Tizen.TV.Service.SAF
{
    public class MultiLang
    {
        private MultiLang()
        {
            dict = new Dictionary<string, JsonData>();
            defaultLang = String.Empty;
        }

        /// <summary>
        /// Created when the type is first used; every caller shares its tables, default language
        /// and directory.
        /// </summary>
        private static MultiLang InstanceField = new MultiLang();
        public static MultiLang Instance
        {
            get
            {
                return InstanceField;
            }
        }

        public int Init(String Lang, String FilePath)
        {
            // For example, 'en_US.UTF-8' becomes 'en_US', so the file read is FilePath +
            // '/en_US.json'.
            Lang = GetLang(Lang);
            SAFLogger.Log("MultiLang Lang = " + Lang + ", FilePath = " + FilePath);
            defaultLang = Lang;
            filePath = FilePath;
            string langFilePath = filePath + "/" + Lang + ".json";
            JsonData obj = null;
            SAFLogger.Log("MultiLang langFilePath = " + langFilePath);
            int res = readFile(langFilePath, out obj);
            if (res == 0 && obj != null)
            {
                // Dictionary.Add throws if this language already has a table, for example when
                // Init runs twice with the same language.
                dict.Add(Lang, obj);
                SAFLogger.Log("MultiLan init success");
                return 0;
            }

            SAFLogger.Log("MultiLan init failed, ret=" + res);
            return -1;
        }

        /// <summary>
        /// Keeps the text before the first '.', then before the first '@': 'uz_UZ@cyrillic' gives
        /// 'uz_UZ', and 'sr_RS.UTF-8@latin' gives 'sr_RS'.
        /// </summary>
        public string GetLang(string locale)
        {
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf(".")); 
            }

            if(locale.Contains("@"))
            {
                locale = locale.Substring(0, locale.IndexOf("@")); 
            }
            return locale;
        }

        public String GetText(String textSid, String lang = null)
        {
            // With no language given, only the default table is consulted and no file is read, so
            // after a failed Init every such call returns an empty string.
            if (lang == null)
            {
                if (dict.ContainsKey(defaultLang))
                {
                    return getTextStr(textSid, defaultLang);
                }
                else
                {
                    SAFLogger.Log("MultiLan not init ok!");
                    return "";
                }
            }
            else
            {
                lang = GetLang(lang);
                if (dict.ContainsKey(lang))
                {
                    return getTextStr(textSid, lang);
                }
                else
                {
                    // Builds the path from the directory stored by Init, so Init must run first
                    // for this path to be correct.
                    String langFile = filePath + "/" + lang + ".json";
                    JsonData obj = null;
                    int ret = readFile(langFile, out obj);
                    if (ret == 0)
                    {
                        // Caching the table means a language's file is not read again once it has
                        // loaded successfully; a failed read is retried on the next request.
                        dict.Add(lang, obj);
                        return obj[textSid].ToString();
                    }
                    else
                    {
                        SAFLogger.Log("readFile failed!");
                        return "";
                    }

                }
            }
        }

        /// <summary>
        /// TizenToDotnetLocale solve the locale name not compatible between c# and tizen
        /// </summary>
        /// <returns>The locale.</returns>
        public string TizenToDotnetLocale()
        {
            string sys_language = Vconf.GetString("db/menu_widget/language");
            SAFLogger.Log("menuLang = " + sys_language);
            // Only the part before the first '.' is kept, so 'de_DE.UTF-8' becomes 'de_DE' and
            // then 'de-DE' below.
            if (sys_language.Contains("."))
            {
                sys_language = sys_language.Split('.')[0];
            }
            SAFLogger.Log("locale.split(.)[0] = " + sys_language);
            // A few codes are mapped to specific culture names instead of the plain rewrite; for
            // example, 'bs_BA' becomes 'bs', and 'pa_PK' becomes 'pa-IN'.
            switch (sys_language)
            {
                case "az_AZ":
                    sys_language = "az-AZ";
                    break;
                case "bs_BA":
                    sys_language = "bs";
                    break;
                case "sr_RS":
                    sys_language = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    sys_language = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    sys_language = "pa-IN";
                    break;
            }
            // Each remaining underscore becomes a hyphen, so an unmapped 'fr_FR' becomes 'fr-FR'.
            string cSharpLang = sys_language.Replace('_', '-');
            SAFLogger.E("TizenToDotnetLocale() = " + cSharpLang);
            return cSharpLang;
        }

        ///////////////////////////////////
        //      Private Functions
        ///////////////////////////////////
        private string getTextStr(string textSid, string lang)
        {
            // The indexer throws KeyNotFoundException when lang has no table, which is why both
            // callers check ContainsKey first.
            JsonData jsonObject = dict[lang];
            if (jsonObject != null)
            {
                return jsonObject[textSid].ToString();
            }
            else
            {
                SAFLogger.Log("jsonObject is null");
                return null;
            }
        }

        /// <summary>
        /// Returns 0 with the parsed table, or -1 when the file cannot be opened (it is missing).
        /// </summary>
        private int readFile(String fileName, out JsonData jsonObject)
        {
            SAFLogger.Log("readFile IN");
            StreamReader sr;
            try
            {
                // File.OpenText reports a missing file or directory as FileNotFoundException or
                // DirectoryNotFoundException; both are IOExceptions and are caught here, while
                // other exception types propagate to the caller.
                sr = File.OpenText(fileName);
            }
            catch (IOException)
            {
                SAFLogger.Log("open file failed,fileName:" + fileName);
                jsonObject = null;
                return -1;
            }
            {
                if (sr == null)
                {
                    SAFLogger.Log("open file failed,fileName:" + fileName);
                    jsonObject = null;
                    sr.Dispose();
                    return -1;
                }
                else
                {
                    StringBuilder messageBuilder = new StringBuilder();
                    String subMessageString = null;
                    // Lines are joined without their line breaks, which JSON treats as
                    // insignificant whitespace between tokens.
                    while ((subMessageString = sr.ReadLine()) != null)
                    {
                        messageBuilder.Append(subMessageString);
                    }
                    sr.Dispose();
                    String jsonFilestr = messageBuilder.ToString();
                    jsonObject = JsonMapper.ToObject(jsonFilestr);
                    return 0;
                }
            }
        }

        // memeber variable
        private String defaultLang;
        /// <summary>
        /// Directory holding the language files; set by Init and reused whenever GetText loads
        /// another language.
        /// </summary>
        private String filePath;
        /// <summary>
        /// Parsed tables keyed by the cut-down language code; filled by Init and, on demand, by
        /// GetText.
        /// </summary>
        private Dictionary<String, JsonData> dict;
    }
}
