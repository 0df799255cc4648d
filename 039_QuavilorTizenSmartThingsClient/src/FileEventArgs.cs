/*
 * Event data carrying a list of transferred-file records. The library either hands over a list at
 * construction or replaces the contents later through AddTransferFiles. Callers only get a
 * read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quavilor.Tizen.SmartThings.Client
{
    public class FileEventArgs : EventArgs
    {
        // List of transferred files
        private List<TransferFileData> _TransferFiles;

        internal FileEventArgs()
        {
            _TransferFiles = new List<TransferFileData>();
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later AddTransferFiles calls clear and
        /// refill that same list.
        /// </summary>
        internal FileEventArgs(List<TransferFileData> files)
        {
            _TransferFiles = files;
        }

        public ReadOnlyCollection<TransferFileData> TransferFiles
        {
            // The wrapper reads the live list, so files added after it was obtained still show
            // through it.
            get { return _TransferFiles.AsReadOnly(); }
        }

        internal void AddTransferFiles(List<TransferFileData> files)
        {
            _TransferFiles.Clear();

            foreach (var file in files)
            {
                _TransferFiles.Add(file);
            }
        }
    }
}
