using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.BPI.Library
{
    /**
	@brief Timer class
	*/
    public abstract class CSTimer
    {
        /**
		@brief Start the timer
		@note Calls automatically Stop()
		*/
        public abstract void Start(
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);

        /**
		@brief Stop the timer
		@param sync Use together with REPEAT mode.
		*/
        public abstract void Stop(bool sync = true);

        /**
		@brief Regist the listener with Timer
		@param timer Time event handler.
		*/
        public abstract void SetHandler(ITimer timer);

        /**
		@brief Delete the timer
		*/
        public abstract void Delete();
    }
}
