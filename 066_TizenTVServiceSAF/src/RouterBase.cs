using System;

namespace Tizen.TV.Service.SAF
{
	/// <summary>
	/// Router for view, it will return a view instance if it navigate to a new View,
	/// Application's RouterClass should be inherited from this class.
	///
	/// for example:
	///    ChannelRouter chRouter = new ChannelRouter("ch");
	///    SmartHubRouter sRouter = new SmartHubRouter("sMart");
	/// </summary>
	public class RouterBase
	{
		private string UId = "";
		///<summary>
		///A constructor, it is better to give a ID to identify RouterClass so that to support multiple window enviroment
		///</summary>
		public RouterBase(string id="")
		{
			// Only the empty string falls back to "default". A null id stays null and is kept as
			// the ID.
			if(id == "")
			{
				UId = "default";	//default
			}
			else
			{
				UId = id;
			}
		}

		///<summary>
		///ID, it can be used to identify different service, like channel service's router called "ChannelRouter",
		/// it's usage like below:
		///    ChannelRouter chRouter = new ChannelRouter("ch");
		/// This chRouter will be identified as "ch" with RouterController
		///</summary>
		public string ID
		{
			get { return UId; }
		}

		/// <summary>
		/// API for application to return a view instance of target view.
		/// The typeArr and objArr is for some views which would constructor with some parameters.
		/// With typeArr and objArr, SAF can create this view instance with these parameters
		///
		/// For example, Application used "NavigateRouter(NavigateViewInfo.NAVIGATE)" to call the sub-class's API.
		/// Like SmartHubRouter's NavigateRouter(SMARTHUB_STRING , NavigateViewInfo)
		/// To create a view instance of SmartHub, you can return a instance like below:
        ///     return new SmartHub("smarthubID");  this costructor has a parameter of string type, so the typeArr and objArr can be ignored.
    	///
        ///     if you have a MainMenu Class, which costructor is as below:
        ///         MainMenu(String smHubID, View view){...}
        ///     then,you can return the instance as below:
        ///        return
    	///               View oview =  new Tizen.Tv.NUI.View();
    	///               oview.name = "testView";
        ///               Type[] typeArr = { typeof(String), typeof(View) };
        ///               object [] objArr = {"SmartHub", (object)oview};
        ///               return new MainMenu("smarthubID", typeArr, objArr);
        /// </summary>
        /// <param name="viewName">view name, it is a key param</param>
        /// <param name="typeArr">param's type of view class</param>
        /// <param name="objArr">param list of the constructor of object</param>
		public virtual IBaseView createViewInstance(string viewName, Type[] typeArr=null, object[] objArr=null)
		{
			return null;
		}

		/// <summary>
		/// Navigate to new view with navigation info
		///
		/// For example, Application used "NavigateRouter(NavigateViewInfo.NAVIGATE)" to call the sub-class's API.
		/// Like SmartHubRouter's NavigateRouter(SMARTHUB_STRING , NavigateViewInfo)
		/// </summary>
		/// <param name="routerClassName">routerClassName
        ///  it is input by Application, please call this API as "NavigateRouter(NavigateViewInfo.NAVIGATE)"
        /// if you use other param via this API, e.g: "NavigateRouter(NavigateViewInfo.BACK)",
        /// SAF will automatically invoke the back behaviour for you.
        ///
        /// For example, (default:input by appliction, recommend to use Constant String.)
		///    user defines a const string as below:
        ///    const string SMARTHUB_STRING = "SmartHub";
        ///    const string MAINMENU_STRING = "MainMenu";
        ///    
		///
		/// </param>
		/// <param name="viewInfo"> the new splitview info to be used in when showing next view</param>
        /// <param name="typeArr">param's type of view class, it is same as what you defined in your private route class.
		///        typeof(String)
		///  </param>
        /// <param name="objArr">param list of the constructor of object.
        /// It is same as what you defined in your private route class.
        /// </param>
		/// <returns>The returned view instance
		///
		///</returns>
		public virtual IBaseView Navigate(string routerClassName, ViewInfo viewInfo=null, Type[] typeArr=null, object[] objArr=null)
		{
			// Throws a null reference if viewInfo is given but its currentViewInfo is null.
			SAFLogger.Log(viewInfo?.currentViewInfo.FocusWidget != null? "focus = "+viewInfo.currentViewInfo.FocusWidget : "");

			SAFLogger.Log("Navigate this.ID= " + ID);
			// The router's ID selects the history that RouterController uses, so routers sharing
			// an ID share one history.
			return RouterController.GetInstance().Navigate(ID, routerClassName, viewInfo, typeArr, objArr);
		}
		/// <summary>
		/// Back
		/// </summary>
		public virtual void Back()
		{
			SAFLogger.Log("Navigate Back, this.ID= " + ID);
			RouterController.GetInstance().Back(ID, true);
		}

		/// <summary>
		/// Back, plz note that current view will not in the history list
		/// if depth==0, it will not do any behavior.
		/// if history list just has only one history item, so the the depth parm has no meaning so far.
		/// </summary>
		/// <param name="depth"> how many steps you want to back, max value is "The Count of List" -1</param>
        public virtual void Back(int depth)
		{
            SAFLogger.Log("depth = "+depth);
			if (depth <= 0)
			{
			}
			else
			{
				// The count of the history list kept for this router's ID.
				int num = RouterController.GetInstance().GetListCount(ID);
				SAFLogger.Log(ID + " history page count = " + num);

				// A history of one entry has nothing behind it. A count of zero is not caught here
				// and falls through to the next branch, asking for a depth of -1.
				if (num == 1)
                {
					SAFLogger.Log("only one history view, can't back. return");
					//just do nothing
				}
				//this is "The History LIst of Count"
                else if (depth >= num)
				{
					SAFLogger.Log(depth + " is greater than history page count, back to the 1rt page ");
					RouterController.GetInstance().Back(ID, num - 1);
				}
				else
				{
					RouterController.GetInstance().Back(ID, depth);
				}
			}
		}
	}
}
