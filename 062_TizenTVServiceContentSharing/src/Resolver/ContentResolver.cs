using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.ContentSharing.ContentContract.ContentContract;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
    /// <summary>
    /// A class to resolve Content Sharing Service.
    /// </summary>
    public sealed class ContentResolver : IContentResolver
    {
        /// <summary>
        /// Every public member forwards to this factory-built implementation. Dispose sets it to
        /// null and the members below use it without a check, so they are not meant to be called
        /// after disposal.
        /// </summary>
        private IContentResolver contentResolver = null;
        /// <summary>
        /// Initializes a new instance of the ContentResolver class.
        /// </summary>
        /// <param name="listener">A lister to get data from API call through Content Sharing Service</param>
        public ContentResolver(IContentResolverListener listener, RuntimeMode mode = RuntimeMode.Auto)
        {
            FSLogger.Info($"[CoSS]");
            // The listener is checked before the factory runs, so no inner resolver exists when
            // this throws.
            if (listener == null)
            {
                throw new ArgumentNullException();
            }

            // This overload passes a null configuration to the factory.
            contentResolver = ContentResolverFactory.CreateContentResolver(listener, null, mode);
        }

        /// <summary>
        /// Initializes a new instance of the ContentResolver class.
        /// </summary>
        /// <param name="listener">A lister to get data from API call through Content Sharing Service</param>
        /// <param name="userConfigurationInfo">A object contains user specific configuration for resolving</param>
        public ContentResolver(IContentResolverListener listener, UserConfigurationInfo userConfigurationInfo, RuntimeMode mode = RuntimeMode.Auto)
        {
            FSLogger.Info($"[CoSS]");
            if (listener == null)
            {
                throw new ArgumentNullException();
            }

            contentResolver = ContentResolverFactory.CreateContentResolver(listener, userConfigurationInfo, mode);
        }

        ~ContentResolver()
        {
            FSLogger.Info($"[CoSS]");
            // The finalizer path also disposes the inner resolver. disposedValue makes any later
            // call a no-op.
            Dispose(false);
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released everything, so the finalizer has nothing left to
            // do.
            GC.SuppressFinalize(this);
        }

        private bool disposedValue = false;
        private void Dispose(bool disposing)
        {
            FSLogger.Info($"[CoSS]");
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Nothing!
                }

                // Released on both paths, because the disposing branch adds no separate work here.
                if (contentResolver != null)
                {
                    contentResolver.Dispose();
                    contentResolver = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Get Content Sharing Framework Info
        /// </summary>
        /// <param name="cossInfo">Content Sharing Framework Information</param>
        public void GetContentSharingFrameworkInfo(out ContentSharingFrameworkInfo cossInfo)
        {
            // The out value is filled only by the inner resolver.
            contentResolver.GetContentSharingFrameworkInfo(out cossInfo);
        }

        /// <summary>
        /// Get Content Provider Information
        /// </summary>
        /// <param name="cpInfo">Content Provider Information</param>
        public void GetContentProviderInfo(out ContentProviderInfo cpInfo)
        {
            contentResolver.GetContentProviderInfo(out cpInfo);
        }

        /// <summary>
        /// Changes own user configuration information
        /// </summary>
        /// <param name="userConfigurationInfo">User configuration information</param>
        public void SetUserConfigurationInfo(UserConfigurationInfo userConfigurationInfo)
        {
            FSLogger.Info($"[CoSS]");
            // A null configuration is rejected here and never reaches the inner resolver.
            if (userConfigurationInfo == null)
            {
                throw new ArgumentNullException();
            }

            contentResolver.SetUserConfigurationInfo(userConfigurationInfo);
        }

        /// <summary>
        /// Insert Request
        /// </summary>
        /// <param name="sql">Sql object to insert</param>
        public Request Insert(SqlInsert sql)
        {
            if (sql == null)
            {
                throw new ArgumentNullException();
            }

            // Validation runs here, so an invalid request never reaches the inner resolver. The
            // exception is logged and rethrown to the caller, and Query, Update, Delete, Refresh
            // and CopyTo follow the same pattern.
            try
            {
                sql.CheckValidation();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS]Exception: {e}");
                throw e;
            }

            return contentResolver.Insert(sql);
        }

        /// <summary>
        /// Query Request
        /// </summary>
        /// <param name="sql">Sql object to query</param>
        public Request Query(SqlQuery sql)
        {
            FSLogger.Info($"[CoSS]");
            if (sql == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                sql.CheckValidation();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
                throw e;
            }

            return contentResolver.Query(sql);
        }

        /// <summary>
        /// Update Request
        /// </summary>
        /// <param name="sql">Sql object to update</param>
        public Request Update(SqlUpdate sql)
        {
            if (sql == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                sql.CheckValidation();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
                throw e;
            }

            return contentResolver.Update(sql);
        }

        /// <summary>
        /// Delete Request
        /// </summary>
        /// <param name="sql">Sql object to delete</param>
        public Request Delete(SqlDelete sql)
        {
            if (sql == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                sql.CheckValidation();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
                throw e;
            }

            return contentResolver.Delete(sql);
        }

        /// <summary>
        /// Refresh Request
        /// </summary>
        /// <param name="sql">Refresh object</param>
        public Request Refresh(SqlRefresh sql)
        {
            if (sql == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                sql.CheckValidation();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
                throw e;
            }

            return contentResolver.Refresh(sql);
        }

        /// <summary>
        /// Copy Content Request
        /// </summary>
        /// <param name="sql">CopyTo object</param>
        public Request CopyTo(SqlCopyTo sql)
        {
            if (sql == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                sql.CheckValidation();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
                throw e;
            }

            return contentResolver.CopyTo(sql);
        }

        /// <summary>
        /// Get response information of a request
        /// </summary>
        /// <param name="responseInfo">A response information</param>
        public void GetResponseInfo(Request request, out ResponseInfo responseInfo)
        {
            contentResolver.GetResponseInfo(request, out responseInfo);
        }

        /// <summary>
        /// Cancel request
        /// </summary>
        /// <param name="requestList">A list of requests to cancel</param>
        public void CancelRequest(List<Request> requestList = null)
        {
            // A null list is forwarded unchanged, and its meaning is left to the inner resolver.
            contentResolver.CancelRequest(requestList);
        }
    }
}
