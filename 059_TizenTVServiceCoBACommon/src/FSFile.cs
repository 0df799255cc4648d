/*
 * Checks for and deletes a file kept as two copies, the given name plus ".1" and ".2". Exists
 * counts a copy only if it is non-empty and its last line contains EOFCOBA, and Remove deletes
 * each copy on its own, logging failures.
 */
using System;
using System.IO;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
	public class FSFile
	{
		public static bool Exists(string filename)
		{
			bool hasFile1 = File.Exists(filename + ".1");
			bool hasFile2 = File.Exists(filename + ".2");

			if (!hasFile1 && !hasFile2)
			{
				return false;
			}

			bool tail1 = false;
			bool tail2 = false;
			string line = "";
			if (hasFile1)
			{
				//FileInfo로 파일 크기가 0인지 확인하고, 0이 아니면 마지막줄에 'EOFCOBA'가 있는지 확인한다. 그렇지 않으면 임시파일.
				FileInfo fileinfo1 = new FileInfo(filename + ".1");
				// Empty files are skipped because Last() throws when a file has no lines.
				if (fileinfo1.Length != 0)
				{
					line = File.ReadLines(filename + ".1").Last();

					if (line.Contains("EOFCOBA"))
					{
						tail1 = true;
					}
				}
			}

			if (hasFile2)
			{
				//FileInfo로 파일 크기가 0인지 확인하고, 0이 아니면 마지막줄에 'EOFCOBA'가 있는지 확인한다. 그렇지 않으면 임시파일.
				FileInfo fileinfo2 = new FileInfo(filename + ".2");
				if (fileinfo2.Length != 0)
				{
					line = File.ReadLines(filename + ".2").Last();

					if (line.Contains("EOFCOBA"))
					{
						tail2 = true;
					}
				}
			}
			// One complete copy is enough: a truncated ".1" with a marked ".2" still returns true.
			if (hasFile1 && tail1)
			{
				return true;
			}
			else if (hasFile2 && tail2)
			{
				return true;
			}
			return false;
		}

		public static void Remove(string filename)
		{
			try
			{
				FileInfo fileinfo = new FileInfo(filename + ".1");
				if (fileinfo.Exists)
				{
					fileinfo.Delete();
				}
			}
			catch (Exception e)
			{
				FSLogger.Error("Message:" + e.Message);
			}

			// A separate try block lets ".2" be deleted even when deleting ".1" failed.
			try
			{
				FileInfo fileinfo = new FileInfo(filename + ".2");
				if (fileinfo.Exists)
				{
					fileinfo.Delete();
				}
			}
			catch (Exception e)
			{
				FSLogger.Error("Message:" + e.Message);
			}
		}
	}
}
