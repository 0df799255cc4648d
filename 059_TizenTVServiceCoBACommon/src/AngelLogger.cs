/*
 * Sends formatted log records as UTF-8 UDP datagrams to a development host, and is active only if
 * the ANGELLOG flag file exists when the object is constructed. The constructor calls Connect,
 * which builds the socket and endpoint through m_Connect from the DevelopeIp config value, then
 * sends a banner line. Print truncates and formats each record. While socket or endPoint is null
 * it buffers the record in listLog and retries m_Connect now and then; once a socket is available
 * it drains the buffer in batches. A send failure either queues the record or drops the socket,
 * which sends later calls back to the buffering path.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class AngelLogger : FSLogger.ILogger
    {
        private Socket socket = null;
        private IPEndPoint endPoint = null;
        public static readonly string ANGELLOG = "/home/owner/share/angellog";
        string developIP;
        bool flagOn = false;
        List<string> listLog = new List<string>();
        /// <summary>
        /// Shared by all instances. It holds the CurrentTime value of the last reconnect attempt,
        /// or 0 until the first buffered record starts the timer.
        /// </summary>
        private static long retry = 0;

        private void m_Connect()
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DevelopeIp, out developIP);
            // IPAddress.Parse throws on a malformed DevelopeIp value, and this method catches
            // nothing, so the exception reaches the caller.
            endPoint = new IPEndPoint(IPAddress.Parse(developIP), 419);
        }

        private bool Connect()
        {
            if (File.Exists(ANGELLOG))
            {
                // flagOn is set only here and is never cleared, so Print stays active for the life
                // of the instance even when sends fail.
                flagOn = true;
                m_Connect();
            }
            return flagOn;
        }

        public AngelLogger()
        {
            if (!Connect())
            {
                return;
            }
            string res = $"NS{FSLogger.dloginittime, 10}, TAG:{FSLogger.TAG, 12} >>> Angel Console by dev.user@mail.example \n";
            try
            {
                socket.SendTo(Encoding.UTF8.GetBytes(res), endPoint);
            }
            catch (Exception)
            {
                // Clearing both fields makes Print buffer records and retry m_Connect instead of
                // sending, and the banner becomes the first queued entry.
                socket = null;
                endPoint = null;
                listLog.Add(res);
            }
        }
        ~AngelLogger()
        {
        }

        public void Print(LogLevel level, string tag, string s, string memberName, string sourceFilePath, int sourceLineNumber, int threadId, long time)
        {
            if(!flagOn)
            {
                return;
            }
            if (s.Length > 2000)
            {
                s = s.Substring(0, 2000);
            }

            List<string> listFilePath = new List<string>(sourceFilePath.Split('\\', '/'));
            int c = listFilePath.Count;
            string valueStr = "";
            string lastStr = "";
            // Builds lastStr from up to the last three path segments as accumulated directory
            // prefixes. For a/b/c/d.cs (c = 4) the loop starts at index 1 and yields lastStr =
            // b/b/c/.
            for (int i = ((c - 3) < 0 ? 0 : (c - 3)); i < c; i++)
            {
                valueStr += listFilePath[i];
                if (i != (c - 1))
                {
                    lastStr += valueStr + "/";
                    valueStr += "/";
                }
            }
            long s0 = 0;
            int b = 0;
            for (int i = 0; i < lastStr.Length; i++)
            {
                // Multiplication binds tighter than ^, so each character times 31 is XORed with a
                // position-dependent value, and the results are summed.
                s0 += lastStr[i] * 31 ^ (lastStr.Length - c - b - 1);
                b++;
            }

            // The leading zeros guarantee at least four hex digits, and the last four are appended
            // to the tag; for example, s0 = 0x1A gives 001A.
            string hashStr = "0000" + string.Format("{0:X4}", s0);
            tag = tag + hashStr.Substring(hashStr.Length - 4, 4);

            valueStr = sourceFilePath.Split('\\', '/').Last();

            string result = $"|{time, 10}|{tag,12}|{threadId,3}|{valueStr,-20}|{memberName,-20}|{sourceLineNumber,5}|{level.ToString()}|{s}";

            // While disconnected, each record is queued. The first such call only starts the
            // timer, and later calls retry m_Connect once more than 15000000 CurrentTime units
            // have passed since the last attempt.
            if (socket == null || endPoint == null)
            {
                listLog.Add(result);
                if (retry == 0)
                {
                    retry = FSLogger.CurrentTime();
                }
                else
                {
                    if ((FSLogger.CurrentTime() - retry) > 15000000)
                    {
                        retry = FSLogger.CurrentTime();
                        m_Connect();
                    }
                }
                return;
            }

            if (listLog.Count > 0)
            {
                int p;
                try
                {
                    // Sends at most 15 queued entries per call, oldest first. RemoveAt runs only
                    // after a successful send, so an entry whose send throws stays at the head for
                    // the next call.
                    for (p = 0; p < 15 && listLog.Count != 0; p++)
                    {
                        socket.SendTo(Encoding.UTF8.GetBytes(listLog[0] + "\n"), endPoint);
                        listLog.RemoveAt(0);
                    }
                }
                catch (Exception)
                {
                    //Do nothing
                }
                return;
            }

            try
            {
                int r = 0;
                string[] listResult = result.Split('\n');
                if (listResult.Count() <= 1)
                {
                    r = socket.SendTo(Encoding.UTF8.GetBytes(result + "\n"), endPoint);
                }
                else
                {
                    // A multi-line record goes out as one datagram per line. The first line keeps
                    // the formatted header, and each later line gets a fresh header with a 60-wide
                    // file column.
                    bool firstFlag = false;
                    foreach (string n in listResult)
                    {
                        if (!firstFlag)
                        {
                            firstFlag = true;
                            r = socket.SendTo(Encoding.UTF8.GetBytes(n + "\n"), endPoint);
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder(FSLogger.MAX_STR_BUFFER);
                            sb.AppendFormat("|{0, 10}|{1,12}|{2, 3}|{3,-60}|{4,-20}|{5,5}|{6}|{7}\n", time.ToString(), tag, threadId.ToString(), valueStr, memberName, sourceLineNumber.ToString(), level.ToString(), n);
                            r = socket.SendTo(Encoding.UTF8.GetBytes(sb.ToString()), endPoint);
                        }
                    }
                }
            }
            catch (SocketException)
            {
                // A socket error keeps the connection and queues the whole record, which the drain
                // branch resends on a later call.
                listLog.Add(result);
            }
            catch (Exception e)
            {
                // Any other failure drops the socket and endpoint, so later calls switch to
                // buffering and timed reconnects.
                socket = null;
                endPoint = null;
                Console.WriteLine("  " + e.Message + " / " + e.StackTrace);
                FSLogger.Exception(e);
            }
        }
    }
}
