/*
 * Two static helpers: one turns the TV menu language setting into a .NET culture name, and the
 * other copies JSON values into an object's properties by matching names.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Tizen.TV.System;
using LitJson;

namespace Tizen.TV.Service.SAF
{
	public class CommonFunctions
	{

		public static string TizenToDotnetLocale()
		{
			string locale = Vconf.GetString("db/menu_widget/language");
			SAFLogger.Log("menuLang = " + locale);
			// Drops any suffix after the first dot, then maps a few names explicitly; e.g.
			// "en_US.UTF-8" becomes "en_US", and after the underscore replacement, "en-US".
			locale = locale.Contains(".") == true ? locale.Split('.')[0] : locale;
			SAFLogger.Log($"locale.split(.)[0] = {locale}");
			switch (locale)
			{
				case "az_AZ":
					locale = "az-AZ";
					break;
				case "bs_BA":
					locale = "bs";
					break;
				case "sr_RS":
					locale = "sr";
					break;
				case "uz_UZ":
				case "uz_UZ@cyrillic":
					locale = "uz-Cyrl-UZ";
					break;
				case "pa_PK":
					locale = "pa-IN";
					break;
				default:
					break;
			}
			string res = locale.Replace('_', '-');
			SAFLogger.E($"TizenToDotnetLocale() = {res}");
			return res;
		}

		public static void DeserializeObjectFromJson(object model, JsonData jObj)
		{
			try
			{
				if (model != null)
				{
					Type t1 = model.GetType();
					foreach (PropertyInfo pInfo in t1.GetProperties())
					{
						string propName = pInfo.Name;
						object propValue = pInfo.GetValue(model, null);
						string valueString = "";
						// Each matched value is written in its string form, so a property that
						// cannot take a string throws, and the catch below ends the whole copy.
						if (jObj.ContainsKey(propName) && jObj[propName] != null)
						{
							valueString = jObj[propName].ToString();
							pInfo.SetValue(model, valueString);
						}
					}
				}
			}
			catch (Exception e)
			{
				SAFLogger.Log($"e = {e.Message}");
			}
		}
	}
}
