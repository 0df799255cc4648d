/*
 * Produces localized text-to-speech strings for the TV menu language. Text maps each TextType to a
 * string resource ID and reads it from the generated Edenview text resources. Before each lookup
 * it calls LoadTextResourceByCultureInfo, which loads that culture's resource assembly from the
 * shared library folder into the default load context. The static dllCultures list records the
 * cultures already loaded so each is loaded only once. Lookup and load errors are logged rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;

using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	/// <summary>
	/// Stateless apart from the static dllCultures list, so callers use only the static Text method
	/// and never create instances.
	/// </summary>
	public sealed class ResourceTts
	{
		/// <summary>
		/// Every named member has its own case in Text's switch. Disable is 0 and the rest count up
		/// in declaration order.
		/// </summary>
		public enum TextType
		{
			Disable = 0,                 
			Item,                        
			OneItem,                     
			MixOf,                       
			MixItems,                    
			QuickSetting,                
			EditMode,                    
			EnterMoveModeByAddToHome,    
			EnterMoveModeByMove,         
			MoveStateHead,               
			MoveStateEnd,                
			MoveState,                   
			MoveCanceled,                
			MoveCompleted,               
			DeviceCount,                 
			Season,                      
			Episode,                     
			MoveToTop,                   
			Button,                      
			OnNow,                       
			Sponsored,                   
			DownLoadingContent,          
			NumberOfSeason,				 
			NumberOfSeasons,			 
			NumberOfEpisode,			 
			NumberOfEpisodes,			 
			MoreOption,         
			MoreOptionWithExclamation, 
			GROUP,
			Items,
			MainMenu,
			MenuList,
			TotalListTag,
			SingleTag,
			MoveStart,
			MoveFinish,
			MoveCancel,
			MoveInserted,
			MoveLeftFixed,
			MoveRightFixed,
			MoveUpDownArea,
			FocusBtnTts,
			TurnsLastBtnTts,
			FollowContent,
			Program,
			Row,
			RowCount,
			Ch,
			Dim,
		}

		/// <summary>
		/// Holds .NET culture names such as "fr-FR" whose resource assembly loaded without
		/// throwing. A culture whose load failed is not added, so it is attempted again on the next
		/// Text call.
		/// </summary>
		private static List<string> dllCultures = new List<string>();

		/// <summary>
		/// Returns the localized string for type, or null when the lookup throws or, as
		/// ResourceManager.GetString does, when the ID is missing for that culture and its
		/// fallbacks.
		/// </summary>
		public static string Text(TextType type)
		{
			// The menu language is read again on every call, so a language change between calls
			// takes effect on the next lookup.
			string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
			CultureInfo culture = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

			// Runs before GetString on each call, so the culture's assembly is loaded before its
			// strings are read.
			LoadTextResourceByCultureInfo(menuLanguage);

			FSLogger.Debug("ETextType : " + type.ToString());
			string stringID = null;
			switch (type)
			{
				case TextType.Disable:
					stringID = "TV_SID_DISABLED";
					break;
				case TextType.Item:
					stringID = "COM_ITEM";
					break;
				case TextType.OneItem:
					stringID = "COM_SID_1_ITEM";
					break;
				case TextType.MixOf:
					stringID = "COM_TV_SID_MIX_OF";
					break;
				case TextType.MixItems:
					stringID = "COM_TV_SID_MIX_ITEMS";
					break;
				case TextType.QuickSetting:
					stringID = "TV_SID_EDEN_QUICK_SETTINGS";
					break;
				case TextType.EditMode:
					stringID = "TV_SID_EDIT_MODE_VG";
					break;
				case TextType.EnterMoveModeByAddToHome:
					// Three cases (this one, MoveStateHead and MoveStateEnd) pick a WALL_ resource
					// ID when FSSystemProperty.IsTheWall is set, and the TV_ ID otherwise.
					if(FSSystemProperty.IsTheWall)
						stringID = "WALL_SID_EDEN_MIX_ADDED_END_OF_HOME_PRESS_BUTTON_BUTTON";
					else
						stringID = "TV_SID_EDEN_MIX_ADDED_END_OF_HOME_PRESS_BUTTON_BUTTON";
					break;
				case TextType.EnterMoveModeByMove:
					stringID = "TV_SID_EDEN_MIX_MOVIE_USING_LEFT_RIGHT_SELECT_BUTTON";
					break;
				case TextType.MoveStateHead:
					if (FSSystemProperty.IsTheWall)
						stringID = "WALL_SID_EDEN_MIX_NOW_AT_BEGINNING_HOME";
					else
						stringID = "TV_SID_EDEN_MIX_NOW_AT_BEGINNING_HOME";
					break;
				case TextType.MoveStateEnd:
					if (FSSystemProperty.IsTheWall)
						stringID = "WALL_SID_EDEN_MIX_NOW_AT_END_OF_HOME";
					else
						stringID = "TV_SID_EDEN_MIX_NOW_AT_END_OF_HOME";
					break;
				case TextType.MoveState:
					stringID = "TV_SID_EDEN_MIX_NOW_BETWEEN_MSG";
					break;
				case TextType.MoveCanceled:
					stringID = "TV_SID_EDEN_MOVE_CANCELED";
					break;
				case TextType.MoveCompleted:
					stringID = "TV_SID_EDEN_MOVE_COMPLETED";
					break;
				case TextType.DeviceCount:
					stringID = "TV_SID_MIX_MIX_DEVICES";
					break;
				case TextType.Season:
					stringID = "COM_MIX_SEASON";
					break;
				case TextType.Episode:
					stringID = "COM_MIX_EPISODES";
					break;
				case TextType.Button:
					stringID = "COM_TV_SID_BUTTON";
					break;
				case TextType.OnNow:
					stringID = "TV_SID_EDEN_ON_NOW";
					break;
				case TextType.MoveToTop:
					stringID = "TV_SID_EDEN_MOVE_TO_TOP";
					break;
				case TextType.Sponsored:
					stringID = "TV_SID_AD_AGENT_SPONSORED";
					break;					
				case TextType.DownLoadingContent:
					stringID = "COM_DOWNLOADING_CONTENT";
					break;					
				case TextType.NumberOfSeason:
					stringID = "TV_SID_EDEN_MIX_CAMAR_SEASON";
					break;
				case TextType.NumberOfSeasons:
					stringID = "COM_TV_SID_UB_MIX_SEASONS";
					break;
				case TextType.NumberOfEpisode:
					stringID = "TV_SID_EDEN_MIX_CAMAR_EPISODE";
					break;
				case TextType.NumberOfEpisodes:
					stringID = "TV_SID_EDEN_MIX_CAMAR_EPISODES";
					break;
				case TextType.MoreOption:
					stringID = "TV_SID_EDEN_CANOV_PRESS_UP_KEY_FOR_MORE_OPTION";
					break;
				case TextType.MoreOptionWithExclamation:
					stringID = "TV_SID_AMBIENT_CAOCT_PRESS_UP_VIEW_INFO";
					break;
				case TextType.GROUP:
					stringID = "TV_SID_EDEN_MIX_GROUP";
					break;
				case TextType.Items:
					stringID = "COM_SID_MIX_ITEMS";
					break;
				case TextType.MainMenu:
					stringID = "COM_SID_MAIN_MENU";
					break;
				case TextType.MenuList:
					stringID = "COM_SID_MENU_LIST";
					break;
				case TextType.TotalListTag:
					stringID = "COM_SID_MIX_LIST_TOTAL_ITEMS";
					break;
				case TextType.SingleTag:
					stringID = "COM_SID_LIST_1_ITEM";
					break;
				case TextType.MoveStart:
					stringID = "TV_SID_EDEN_MIX_MOVE_START";
					break;
				// MoveFinish and MoveCompleted resolve to the same ID, as do MoveCancel and
				// MoveCanceled, so both members of each pair speak identical text.
				case TextType.MoveFinish:
					stringID = "TV_SID_EDEN_MOVE_COMPLETED";
					break;
				case TextType.MoveCancel:
					stringID = "TV_SID_EDEN_MOVE_CANCELED";
					break;
				case TextType.MoveInserted:
					stringID = "TV_SID_EDEN_MIX_MIX_MOVE_INSERTED";
					break;
				case TextType.MoveLeftFixed:
					stringID = "TV_SID_EDEN_MIX_CANNOT_MOVE_LEFT";
					break;
				case TextType.MoveRightFixed:
					stringID = "TV_SID_EDEN_MIX_CANNOT_MOVE_RIGHT";
					break;
				case TextType.MoveUpDownArea:
					stringID = "TV_SID_EDEN_MIX_MIX_MIX_NOW_BETWEEN";
					break;
				case TextType.FocusBtnTts:
					stringID = "TV_SID_EDEN_PRESS_SELECT_TO_FOCUS";
					break;
				case TextType.TurnsLastBtnTts:
					stringID = "TV_SID_EDEN_TURNS_TO_LAST_CONTENT";
					break;
				case TextType.FollowContent:
					stringID = "TV_SID_EDEN_FOLLOWING_CONTENT";
					break;
				case TextType.Program:
					stringID = "TV_SID_EDEN_MIX_PROGRAM";
					break;
				case TextType.Row:
					stringID = "COM_SID_ROW";
					break;
				case TextType.RowCount:
					stringID = "COM_SID_MIX_OF_MIX";
					break;
				case TextType.Ch:
					stringID = "COM_SID_CHANNEL";
					break;
				case TextType.Dim:
					stringID = "COM_SID_DIMMED";
					break;
				// Because every named member has a case, this branch is reached only by an integer
				// cast to TextType that no member defines.
				default:
					FSLogger.Debug("Wrong type !!! : " + type.ToString());
					stringID = "SID_UNDEFINED_MALEID";
				break;

			}

			// Stays null if GetString throws, and the null is returned to the caller unchanged.
			string txt = null;
			try
			{
				// Passes the culture explicitly instead of relying on the thread's current UI
				// culture, so the result follows the TV menu language.
				txt = Tizen.Tv.App.CoBA.Text.Edenview.Resources.ResourceManager.GetString(stringID, culture);
				FSLogger.Debug(string.Format(" {0} - {1} : {2}", culture, stringID, txt));
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return txt;
		}

		private static void LoadTextResourceByCultureInfo(string menuLanguage)
		{
			try
			{
				// The converted name serves as both the dllCultures key and the folder name under
				// SHARED_LIB_PATH.
				string cultureName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
				// An early return for a culture already recorded keeps repeated Text calls from
				// reloading the same assembly.
				if (dllCultures.Contains(cultureName))
				{
					FSLogger.Debug("[" + cultureName + "] resource already loaded");
					return;
				}

				// For the culture name "fr-FR" the folder is SHARED_LIB_PATH + "/fr-FR/", and
				// TEXT_RESOURCE_LOCAL_DLL is appended to it on the next load.
				string cultureDirPath = Globals.SHARED_LIB_PATH + "/" + cultureName + "/";
				FSLogger.Debug("Load dll path : " + cultureDirPath);

				// LoadFromAssemblyPath throws when the file is absent or cannot be loaded. Control
				// then goes to the catch block and the culture is not recorded.
				Assembly asm = AssemblyLoadContext.Default.LoadFromAssemblyPath(cultureDirPath + Globals.TEXT_RESOURCE_LOCAL_DLL);
				if (asm == null)
				{
					FSLogger.Error("Failed LoadFromAssemblyPath");
					return;
				}
				FSLogger.Error(asm.FullName ?? "");
				// Recorded only after the load returned an assembly, so only cultures that loaded
				// are skipped on later calls.
				dllCultures.Add(cultureName);
			}
			catch (Exception e)
			{
				// Errors are logged and swallowed, so Text still goes on to the lookup even when
				// this load failed.
				FSLogger.Error(e);
			}
		}
	}
}
