using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Tizen.TV.Multimedia.Aifw.Api;

namespace Tizen.TV.Service.CoBA.Common
{
	/// <summary>
	/// Downloads files over HTTP with at most MAX_CONCURRENT_THREADS downloads running at once,
	/// retrying each up to RETRY_COUNT times.
	/// </summary>
	public sealed class FSFileDownloader
	{
		private static readonly int MAX_CONCURRENT_THREADS = 2;
		private static readonly int RETRY_COUNT = 3;
		private static readonly int NETWORK_READ_BUFFER_SIZE = 65536;
		private static readonly int REQUEST_TIMEOUT_MS = 10000;

		/// <summary>
		/// Task Factory which limits the number of concurrent threads
		/// </summary>
		private TaskFactory taskFactory = new TaskFactory(new ConcurrentExclusiveSchedulerPair(
			TaskScheduler.Default, MAX_CONCURRENT_THREADS).ConcurrentScheduler);
		/// <summary>
		/// Http engine of this downloader instance
		/// </summary>
		private HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromMilliseconds(REQUEST_TIMEOUT_MS) };

		public int MaxFileSize { get; set; }
		internal bool UpdateCheck = true;
		internal bool useEnhance = false;

		private object autolock = new object();
		bool isAIReady = false;
		/// <summary>
		/// Shared by every instance and incremented without a lock, so two parallel downloads may
		/// log the same index.
		/// </summary>
		static private int nIndex = 0;

		public class FSResult
		{
			public virtual void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
			{
			}
			public FSResult()
			{
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="max">Maximum file size in bytes</param>
		public FSFileDownloader(int max = 1024 * 360)
		{
			FSLogger.Debug(string.Format("Max file size : {0}", max));
			MaxFileSize = max;
		}

		public FSFileDownloader()
		{
			MaxFileSize = 1024 * 360;
		}

		/// <summary>
		/// Runs on the finalizer thread. Deinit is guarded by autolock so it cannot overlap
		/// InitPictureEnhancer.
		/// </summary>
		~FSFileDownloader()
		{
			FSLogger.Debug("Destroy");
			try
			{
				lock (autolock)
				{
					if (enhancement != null)
					{
						enhancement.Deinit();
						enhancement = null;
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.Error(string.Format("Exception: {0}", e));
			}
		}

		/// <summary>
		/// Downloads the file in background. This means that file downloads happen in parallel.
		/// Repeated download fail/succeeded results are communicated using FSResult callback object.
		/// Callback OnFSResult may happen in arbitary instance.
		/// </summary>
		/// <param name="url">URL + filename pair. URL may need to be redirected.</param>
		/// <param name="handler">Callback method to tell results. 
		/// Callback may be fired in any thread.
		/// </param>
		public void DownloadInBackground(FSDownloadManager.FSUrl url, FSResult handler)
		{
			taskFactory.StartNew(async () =>
			{
				await DownloadAsync(url, handler);
			});
		}

		/// <summary>
		/// Sets useEnhance on the whole instance. Each download attempt reads it once when it
		/// starts, so it also applies to attempts of other downloads that start later.
		/// </summary>
		internal void DownloadInBackground(FSDownloadManager.FSUrl url, FSResult handler, bool useEnhance)
		{
			this.useEnhance = useEnhance;
			taskFactory.StartNew(async () =>
			{
				await DownloadAsync(url, handler); // AI 엔진 사용
			});
		}

		internal async Task<FSDLResult> DownloadAsync(FSDownloadManager.FSUrl url)
		{
			// An empty fullfilename means the target folder has not been chosen yet. It is picked
			// once, from the free-space ratio of IMAGE_PATH's drive.
			if (string.IsNullOrEmpty(url.fullfilename))
			{

				try
				{
					DriveInfo drv = new DriveInfo(FSDownloadManagerST.IMAGE_PATH);
					// For example, 400 MB available on an 8 GB drive gives about 0.049, which is
					// below 0.05, so the spare folder is used.
					double per = (double)drv.AvailableFreeSpace / (double)drv.TotalSize;

					FSLogger.Debug(string.Format("Total:{0}, Free:{1}, availableFree:{2} / per:{3}",
											 drv.TotalSize, drv.TotalFreeSpace, drv.AvailableFreeSpace, per));

					if (per < 0.05)
					{
						FSLogger.Error(string.Format("The storage capacity is not enough. Total:{0}, Free:{1}, availableFree:{2}",
								   drv.TotalSize, drv.TotalFreeSpace, drv.AvailableFreeSpace));
						// 여유 공간이 5% 미만이면 별도의 폴더에 저장함. csautil에 의해서 주기적으로 삭제됨.
						url.fullfilename = FSDownloadManagerST.IMAGE_SUB_PATH + url.filename;
					}
					else
					{
						url.fullfilename = FSDownloadManagerST.IMAGE_PATH + url.filename;
					}
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
					return FSDLResult.Fail;
				}
			}

			FSLogger.Debug("DOWNBEGIN : " + url.fullfilename + ", URI:" + url.srcUrl);
			FSDLResult ret = FSDLResult.Unknown;
			// Only exceptions trigger a retry. A returned Fail or Equal ends the loop at once.
			for (int i = 0; i < RETRY_COUNT; ++i)
			{
				try
				{
					ret = await DownloadOnce(url);
				}
				catch (Exception e)
				{
					FSLogger.Debug("DownloadAsync " + e.GetType().Name + " for " + url.fullfilename + " , " + url.srcUrl + ": " + e.Message);
					// After the last failed attempt, the caller gets Fail instead of the
					// exception.
					if (i == (RETRY_COUNT - 1))
					{
						FSLogger.Debug("Download failed for "
										+ url.fullfilename + ", " + url.srcUrl + " with: " + e.GetType().FullName + ":\n " + e.Message);
						return FSDLResult.Fail;
					}
					FSLogger.Debug(string.Format("Doing trial {0} for {1} , {2}", i + 1, url.fullfilename, url.srcUrl));
					continue; // Retry downloading
				}
				break;
			}
			if (ret != FSDLResult.Equal)
			{
				FSLogger.Debug("Download Complete :" + url.fullfilename + " URI:" + url.srcUrl + "   done " + ret.ToString());
			}
			FSLogger.Debug("DOWNEND   : " + url.fullfilename + ", URI:" + url.srcUrl);
			return ret;
		}

		/// <summary>
		/// Download file from the specified URL.
		/// Callback OnFSResult may happen in <paramref name="handler"/>'s thread.
		/// </summary>
		/// <param name="url">URL + filename pair. URL may need to be redirected.</param>
		/// <param name="handler">Callback method to tell results. 
		/// Callback may be fired in any thread.
		/// </param>
		internal async Task DownloadAsync(FSDownloadManager.FSUrl url, FSResult handler)
		{
			var ret = await DownloadAsync(url);
			if (handler != null)
			{
				handler.OnFSResult(ret, url);
			}
		}

		/// <summary>
		/// Private task for downloading data
		/// </summary>
		/// <param name="url">URL + filename pair of the file to download</param>
		/// <returns>Result of the download</returns>
		private async Task<FSDLResult> DownloadOnce(FSDownloadManager.FSUrl url)
		{
			// Each attempt gets its own index, which tags its log lines.
			int index = nIndex++;
			bool enhance = useEnhance;
			FSLogger.Debug(string.Format("IDX[{0}] DownloadOnce: {1} / {2}", index, url.srcUrl, enhance));

			// A positive per-URL maxSize overrides the instance-wide MaxFileSize.
			int maxFileSize = url.maxSize > 0 ? url.maxSize : MaxFileSize;
			FSLogger.Debug(string.Format("IDX[{0}] MaxFileSize = {1} bytes ({2} vs {3}))", index, maxFileSize, url.maxSize, MaxFileSize));

			var f = new FileInfo(url.fullfilename);
			var path = url.fullfilename;

			// When update checks are off, any existing local file counts as current and no request
			// is sent.
			if (UpdateCheck == false)
			{
				if (f.Exists)
				{
					FSLogger.Debug("file Equal");
					return FSDLResult.Equal;
				}
			}

			// 원본 이미지를 받겠다는 설정인 경우, 확장자(.origin)가 붙여서 이미지 파일로 저장해두고
			// enhancement로 처리한 이미지를 fullfilename으로 저장한다.
			if (enhance)
			{
				// The raw download goes to a side file. The enhancer later writes its result to
				// fullfilename.
				path = url.fullfilename + ".origin.jpg";
			}

			using (var request = new HttpRequestMessage(HttpMethod.Get, url.srcUrl))
			{
				// ResponseHeadersRead lets the code check the size headers before the body is
				// read.
				using (var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
				{
					long contentLength = 0;
					if (response.Content.Headers.ContentLength.HasValue) contentLength = response.Content.Headers.ContentLength.Value;

					if (f.Exists)
					{ // If the file is already downloaded, checks that the local file is the same with the file of server        
						try
						{
							FSLogger.Debug(string.Format("IDX[{0}] ServerFileSize:{1} LocalFileSize:{2} url.filesize:{3}", index, contentLength, f.Length, url.filesize));
							// The local file is compared by size only, using the size stored on
							// url, not f.Length. A server that sends no Content-Length reports 0,
							// which matches a stored size of 0.
							if (url.filesize == contentLength)
							{
								FSLogger.Debug(string.Format("IDX[{0}] FileDownloader engine don't download this file because the size of this file is equal to the file size of server. : ", index));
								return FSDLResult.Equal;
							}
						}
						catch (Exception e)
						{
							FSLogger.Exception(e);
						}
					}

					FSLogger.Debug(string.Format("IDX[{0}] FileExist : {1} -> {2}", index, url.srcUrl, f.Exists));

					// Do server size validation. This may not be accurate at all, but let's still check this.
					if (contentLength > maxFileSize)
					{
						FSLogger.Error(string.Format("IDX[{0}] ServerFileSize ({1}) is larger than {2}. {3}", index,
													 response.Content.Headers.ContentLength, maxFileSize, url.srcUrl));
						return FSDLResult.Fail;
					}

					// Initialize buffer to maximum file size; this is to avoid reallocation and copying
					// Also to avoid calling potentially heavy GC to recycle memory
					int bufferSize = contentLength > 0 ? (int)contentLength : MaxFileSize;

					FSLogger.Debug(string.Format("bufferSize: {0}", bufferSize));

					try
					{
						// Status is checked only after the size checks, so a too-large error page
						// returns Fail either way.
						response.EnsureSuccessStatusCode();
						FSLogger.Debug(string.Format("IDX[{0}] DEBUG 2 ContentLength:", index) + response.Content.Headers.ContentLength + " -> " + url.fullfilename);
					}
					catch (Exception)
					{
						return FSDLResult.Fail;
					}

					// url.filesize is reset here so it counts the bytes actually received. After a
					// successful download it is the value later compared with Content-Length.
					url.filesize = 0;
					bool tooLarge = false;

					try
					{
						// The extra 64 KB lets the loop read past maxFileSize and notice the
						// overflow. For example, 368640 + 65536 = 434176 bytes.
						byte[] buffer = new byte[bufferSize + NETWORK_READ_BUFFER_SIZE];

						using (Stream contentStream = await response.Content.ReadAsStreamAsync())
						{
							{
								int readLength = 0;
								int pos = 0;
								do
								{
									// If the buffer fills up before the stream ends, the count
									// drops to 0 and the download is treated as too large.
									int count = Math.Min(NETWORK_READ_BUFFER_SIZE, buffer.Length - pos);
									if (count <= 0)
									{
										tooLarge = true;
										break;
									}
									// This is a synchronous read inside an async method, so the
									// thread blocks while the network is slow.
									readLength = contentStream.Read(buffer, pos, count);

									url.filesize += readLength;
									pos += readLength;
									if (pos > maxFileSize)
									{
										tooLarge = true;
										break;
									}
									if (url.callback != null)
									{
										// Progress is reported after every chunk, including the
										// final read of 0 bytes.
										url.callback(contentLength, url.filesize);
									}
								} while (readLength > 0);
								if (tooLarge)
								{
									FSLogger.Error(string.Format("IDX[{0}] Downloaded size ({1}) exceeds limit {2}. {3}", index, pos, maxFileSize, url.srcUrl));
								}
								else
								{
									FSLogger.Debug(string.Format("IDX[{0}] Download Size: {1} -> pos:{2} complete : {3}  filesize:{4}", index, url.srcUrl, pos, readLength, url.filesize));
									// The file is opened and written in one call only after the
									// stream has ended, so an aborted read leaves any previous
									// copy untouched.
									using (FileStream fileStream = new FileStream(path, FileMode.Create))
									{
										fileStream.Write(buffer, 0, (int)(url.filesize)); // workaround for some server
										fileStream.Flush(true);
									}
								}
							}
						}
						if (tooLarge)
						{
							// Nothing was written, so any previous copy stays.
							return FSDLResult.Fail;
						}
					}
					catch (TaskCanceledException)
					{
						// HttpClient may throw this exception per 300 seconds, which means that the connection is stuck.
						// Prevent infinite retries in this case
						FSLogger.Error(string.Format("IDX[{0}] Timeout while reading from network", index));
						throw new TimeoutException(string.Format("IDX[{0}] ContentStream timeout: could not read in {1} ms", index, REQUEST_TIMEOUT_MS));
					}
					catch (Exception e)
					{
						// Occasionally, AccessViolationException may be thrown, we need a log for that
						// This step is to usually discard the downloaded file
						FSLogger.Error(e);
						throw e;
					}

					FSLogger.Debug(string.Format("IDX[{0}] Download done:{1}", index, url.srcUrl));

					if (enhance)
					{
						// Enhancement runs inside the request's using blocks, so the response
						// stays open until it finishes.
						using (new CheckDeadlock("AI"))
						{
							try
							{
								FSLogger.Debug("Call API : " + path);
								try // 에러에 대비해서 예외처리
								{
									// The flag is read here without the lock. InitPictureEnhancer
									// checks it again under autolock.
									if (isAIReady == false)
									{
										InitPictureEnhancer();
									}
								}
								catch (Exception e)
								{
									FSLogger.Error(string.Format("Exception:{0}", e));
									File.Delete(path);
									return FSDLResult.Fail;
								}

								// On success, fullfilename holds the enhanced image and the
								// .origin.jpg file is deleted.
								enhancement.RunFile(path, url.fullfilename);
								FSLogger.Debug("Call API END: " + path); //// 처리가 오래걸릴 때, io middleware에서 끊어버리가 때문에응답이 없으면 원본을 사용함.
								File.Delete(path); // 원본 삭제
							}
							catch (Exception e)
							{
								FSLogger.Error(string.Format("Exception: {0} / {1}", path, e));
								// 에러가 나면 origin을 그냥 저장
								try
								{
									// If enhancement fails, the original download is kept as
									// fullfilename, so the image is still available without
									// enhancement.
									if (File.Exists(path))
									{
										File.Copy(path, url.fullfilename, true);
										File.Delete(path);
									}
									else
									{
										if (File.Exists(url.fullfilename))
										{
											File.Delete(path);
										}
										return FSDLResult.Fail;
									}
								}
								catch (Exception e2)
								{
									FSLogger.Debug(string.Format("Exception: {0} / {1}", path, e2));
									return FSDLResult.Fail;
								}
							}
						}
					} // use enhance

					return FSDLResult.Success;
				}
			}
		}

		private void InitPictureEnhancer()
		{
			lock (autolock)
			{
				if (isAIReady == true) return;

				try
				{
					using (new CheckTime("InitPictureEnhance"))
					{
						// An enhancer left over from a failed Init is reused rather than created
						// again.
						if (enhancement == null)
						{
							enhancement = new PictureEnhancer();
							// MC IO API 아직 스펙 정의가 안되서 파일 처리만 허용.
						}
						enhancement.Init(PictureEnhancerType.CNN8BitSmooth);
						isAIReady = true;
					}
				}
				catch (Exception e)
				{
					isAIReady = false;
					// Rethrowing makes the caller delete the original file and return Fail.
					// isAIReady stays false, so the next download tries to initialize again.
					throw e; // 예외를 발생시켜서 AI사용을 하지 않도록 한다.
				}
			}
		}

		#region Picture Enhancement
		PictureEnhancer enhancement = null;
		#endregion
	}
}
