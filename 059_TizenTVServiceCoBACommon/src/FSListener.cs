/*
 * Adapts two kinds of completion callback to one entry point: the engine calls Invoke, which
 * reports to an old-style IFSDownloadManagerListener, a delegate, or both if both fields are set.
 */
namespace Tizen.TV.Service.CoBA.Common
{
	public class FSListener
	{
		public delegate void OnFSDownloadComplete(FSDLResult result, FSDownloadManager.FSUrl url);

		internal FSListener.OnFSDownloadComplete listenerDownloadComplete = null;
		internal IFSDownloadManagerListener listenerDownloadManagerOld = null;

		public FSListener(FSListener.OnFSDownloadComplete listener)
		{
			listenerDownloadComplete = listener;
		}
		internal FSListener(IFSDownloadManagerListener listener)
		{
			listenerDownloadManagerOld = listener;
		}
		/// <summary>
		/// Success and Equal both count as success for the old interface, and every other result is
		/// reported as false; the old listener is called before the delegate.
		/// </summary>
		internal void Invoke(FSDLResult result, FSDownloadManager.FSUrl url)
		{
			IFSDownloadManagerListener listener = listenerDownloadManagerOld;
			if(listener != null) {
				switch(result) {
				case FSDLResult.Success:
				case FSDLResult.Equal:
					listener.OnDownloadComplete(true, url);
					break;
				default:
					listener.OnDownloadComplete(false, url);
					break;
				}
			}

			listenerDownloadComplete?.Invoke(result, url);
		}
	}
}
