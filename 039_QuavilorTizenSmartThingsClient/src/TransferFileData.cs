/*
 * Value type holding a file name, one byte and a size. Its fields are public and mutable, and
 * copies are independent.
 */
namespace Quavilor.Tizen.SmartThings.Client
{
    public struct TransferFileData
    {
        public string FileName;
        public byte FileData;
        public int FileSize;

        internal TransferFileData(string fileName, byte fileData, int fileSize)
        {
            FileName = fileName;
            FileData = fileData;
            FileSize = fileSize;
        }
    }
}
