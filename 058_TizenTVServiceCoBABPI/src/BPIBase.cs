using System;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Base interface
	*/
    public interface BPIBase
    {
        /*
		 * Methord for BPIMain
		 */

        /**
		@brief Regist BPI event listener
		@param[in] listener The listener handle
		*/
        void RegisterEvent(OnBPIListener listener);

        /**
		@brief Un-regist BPI event listener
		@param[in] listener The listener handle
		*/
        void UnregisterEvent(OnBPIListener listener);

        /*
		 * Method for Entity, Element
		 */

        /**
		@brief Add entity
		@param[in] parent Parent class of entity.
		@param[in] entity List class of entity.
		@return Entity reference ID.
		*/
        object AddItem(object parent, Entity entity);

        /**
		@brief Insert the entity into the previous location.
		@param[in] parent Parent class of entity.
		@param[in] previous Instance class of previous entity.
		@param[in] entity List class of entity.
		@return Entity reference ID.
		*/
        object InsertItem(object parent, object previous, Entity entity);

        /**
		@brief Update the entity class.
		@param[in] curr Class of current entity.
		@param[in] entity List class of entity.
		@return Entity reference ID.
		*/
        bool UpdateItem(object curr, Entity entity);

        /**
		@brief Remove the entity.
		@param[in] curr Class of current entity.
		@return True if successful otherwise false.
		*/
        bool RemoveItem(object curr);

        /**
		@brief Move the entity into the previous location.
		@param[in] parentObj Parent class of entity.
		@param[in] previous Instance class of previous entity.
		@param[in] curr Class of current entity.
		@return True if successful otherwise false.
		*/
        bool MoveItem(object parentObj, object previous, object curr);

        /**
		@brief Request to start a moving mode.
		@param[in] obj Class of current entity.
		@return True if moving mode start successfully otherwise false.
		*/
        bool RequestMove(object obj, bool timeout = false);

        /**
		@brief Set the focus of the entity
		@param[in] curr Class of current entity.
		@return True if the current entity set focus otherwise false.
		*/
        bool SetFocus(object curr);

        /**
		@brief Check whether if the entity is on the screen.
		@param[in] curr Class of current entity.
		@return True if the current entity is on the screen otherwise false.
		*/
        bool IsOnScreen(object curr);

        /**
		@brief Check whether if the entity is on the screen.
		@param[in] curr Class of current entity.
		@return True if the current entity is on the screen otherwise false.
		*/
        bool IsVisible(object curr);

        /**
		@brief Invoke show the menu for current entity.
		*/
        bool ShowMenu();

        /**
		@brief Get the focused entity object.
		@return The focused entity object.
		*/
        Entity FocusedEntity();

        /*
		 * Life-cycle management
		 */

        /**
		@brief Method call when showing CoBA
		*/
        void Create();

        /**
		@brief Method call when destroy CoBA
		*/
        void Destroy();

        /**
		@brief Method call when start
		*/
        void Start();

        /**
		@brief Method call when stop
		*/
        void Stop();

        /**
		@brief Method call when pause
		*/
        void Pause();

        /**
		@brief Method call when change window visible
		@param[in] visible Change window visible status
		@param[in] keepVisible True if do not perform hide animation otherwise false.
		@note if uiviewer, keepVisible has not being warked
		*/
        void SetWindowVisible(bool visible, bool keepVisible = false);

        /**
		@breif Return directory infomation
		@return directory infomation
		*/
        DirectoryInfo DirInfo();

        /**
		@breif Return application infomation
		@return application infomation
		*/
        ApplicationInfo AppInfo();

        /**
		@brief Set resource directory
		@param[in] dir resource directory path
		*/
        void SetResourceRootDir(string dir);

        /**
		@brief Set callback for get URL handle
		@param[in] handler URL handler
		*/
        void SetGetURLHandler(GetPathHandler handler);

        /**
		@brief Set callback for check show status handler
		@param[in] handler check show status handler
		*/
        void SetCheckShowStatusHandler(CheckShowStatusHandler handler);

        /**
		@brief Set callback for use done image handler
		@param[in] handler Use Done Image handle
		*/
        void SetUseDoneImageHandler(UseDoneImageHandler handler);

        /**
		@brief Notify download done
		@param[in] url URL notify.
		*/
        void NotifyDownloadDone(string url);

        /**
		@brief Register the application handle
		@param[in] app The application name needed registering
		*/
        void RegisterApp(BPIMain app); // register CoBA implementation to bpi

        /**
		@brief Run the application
		@param[in] args Arguement for the app
		*/
        void RunApplication(string[] args);

        /**
		@brief Show the pop-up
		@param[in] msgBox A type of MessgeBox
		*/
        void ShowMessageBox(MessageBox msgBox);

        /**
		@brief Show the toast popuo
		@param[in] toastPopup A type of ToastPopup
		*/
        void ShowToastPopup(ToastPopup toastPopup);

        /**
		@brief Show the toast popup of debug object
		@param[in] toastPopup A type of debug object ToastPopup
		*/
        void ShowToastDebugPopup(ToastPopup toastPopup);

        /**
		@brief Register widget object
		@param[in] widget A type of widget object
		*/
        void RegisterWidget(ExternalWidget widget);

        /**
		@brief Un-register widget object
		@param[in] widget A type of widget object
		*/
        void UnregisterWidget(ExternalWidget widget);

        /**
		@brief change view visible
		@param[in] visible show/hide value
		@param[in] ani Animation value
		@param[in] type dim type
		@param[in] keepVisible keep visible value
		@detail If ani is false, visibility is changed immediately.
		dim doesn't work if keepVisible is true.
		You can request hide after close task to avoid blink.
		*/
        void VisibleChange(bool visible, bool ani = true, DimType type = DimType.Gray, bool keepVisible = false);

        /**
		@brief check whether if the menu opened.
		*/
        bool IsMenuVisible();

        /**
		@brief check whether if the massage box poped-up.
		*/
        bool IsMessageBoxVisible();

        /**
		@brief check whether if the listgrid mode is on.
		*/
        bool IsMovingMode(); // listgrid mode

        /**
		@brief Register the view factory.
		@param[in] viewFactory view factory.
		@return true if register, otherwise false.
		*/
        bool RegisterViewFactory(object viewFactory);

        /**
		@brief Unregister the view factory.
		@param[in] viewFactory view factory.
		@return true if unregister, otherwise false.
		*/
        bool UnregisterViewFactory(object viewFactory);

        /**
		 @brief Start the bulk operation of view.
		 @return new operation for use the using
		 @pre The caller need to check function return value. The caller will know the function is works well or not.
		 @pre The caller need to check every function that made by bsp library component. if function return true, it will be changed automatically.
		 @post The bulk operation DisposeFunction() will be called implicitly when using operation is exited.
		 */
        IDisposable NewBulkOperation();

        /**
		@brief Get the type of remote, TV support IR and Bluetooth so far.
		*/
        RemoteType RemoteType();

        /**
		@brief Get the main thread ID
		*/
        int MainThreadID();

        /**
		@brief Get internal library interface
		@return Internal library interface.
		*/
        LibraryBase GetLibrary();

        /**
		@brief Set window and view visible true
		@param[in] type The type of visible. (Window or View or All)
		*/
        void Show(VisibleType type);

        /**
		@brief Set window and view visible false
		@param[in] type The type of visible. (Window or View or All)
		*/
        void Hide(VisibleType type);

        /*
		@brief Get window id
		*/
        int WindowID();
    }
}
