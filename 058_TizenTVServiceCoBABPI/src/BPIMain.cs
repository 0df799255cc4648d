using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Main interface
	*/
    public interface BPIMain
    {
        /**
		@brief Title of CoBA which showed on Quavilor Remote status bar.
		@return Title
		*/
        string Title { get; }

        /**
		@brief Callback function when CoBA is created.
		@see BPIMain::OnPause
		*/
        void OnCreate();

        /**
		@brief Callback function when CoBA pause.
		@note This method is called when focus to other area
		@see BPIMain::OnResume
		*/
        void OnPause();

        /**
		@brief Callback function when CoBA resume
		@note This method is called when back to CoBA screen
		@see BPIMain::OnPause
		*/
        void OnResume();

        /**
		@brief Callback function when Quavilor Remote show CoBA
		@note This method is called when Bistro key pressed
		@see BPIMain::OnHide
		*/
        void OnShow();

        /**
		@brief Callback function when Quavilor Remote hide CoBA
		@see BPIMain::OnShow
		*/
        void OnHide();

        /**
		@brief Callback function when CoBA terminate.
		*/
        void OnTerminate();

        /**
		@brief Callback function when low memory
		*/
        void OnLowMemory();

        /**
		@brief Callback function when app control message received
		@param[in] e Received app control information
		*/
        void OnAppControlReceived(AppControlEventArgs e);

        /**
		@brief Callback function when locale changed
		@param[in] changedLocale Changed locale
		*/
        void OnLocaleChanged(string changedLocale);
    }
}
