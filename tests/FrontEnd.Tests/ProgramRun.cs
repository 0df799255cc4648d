using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Tizen.Applications;

namespace FrontEnd.Tests
{
    /// <summary>
    /// One run of a program installed in the apps folder, started as the TV starts it and driven line by
    /// line through the app host's standard-input commands; its printed lines and its log are kept.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        private readonly Process process;
        private readonly BlockingCollection<string> output = new BlockingCollection<string>();
        public readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();
        public readonly List<string> Seen = new List<string>();
        private bool disposed;

        /// <summary>Starts the program; each "key=value" argument goes into its launch AppControl's extra data.</summary>
        public ProgramRun(string packageId, string assembly, params string[] extraData)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(AppHost.PackageRoot(packageId), "bin", assembly));
            foreach (string data in extraData)
                start.ArgumentList.Add(data);
            start.Environment["TV_ROOT"] = AppHost.TvRoot;
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { if (e.Data != null) output.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Log.Enqueue(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public void Send(string line) => process.StandardInput.WriteLine(line);

        /// <summary>The next printed line, if one comes in time.</summary>
        public bool TryReadLine(out string line, int timeoutMs) => output.TryTake(out line, timeoutMs);

        /// <summary>The next printed line that holds the text.</summary>
        public string Expect(string text, int timeoutMs = 30000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (output.TryTake(out var line, Math.Max(0, (int)(until - DateTime.UtcNow).TotalMilliseconds)))
            {
                Seen.Add(line);
                if (line.Contains(text))
                    return line;
            }
            throw new Xunit.Sdk.XunitException("no line with \"" + text + "\"; printed:\n" + string.Join("\n", Seen) +
                "\nlast log lines:\n" + string.Join("\n", Log.Skip(Math.Max(0, Log.Count - 20))));
        }

        /// <summary>Waits for the program to end; true if it ended in time.</summary>
        public bool WaitForExit(int timeoutMs)
        {
            bool exited = process.WaitForExit(timeoutMs);
            if (exited)
                process.WaitForExit();
            while (output.TryTake(out var line))
                Seen.Add(line);
            return exited;
        }

        public bool Quit(int timeoutMs)
        {
            Send("quit");
            return WaitForExit(timeoutMs);
        }

        public bool Logged(string text) => Log.Any(l => l.Contains(text));

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            if (!process.HasExited)
            {
                try
                {
                    Send("quit");
                }
                catch (IOException)
                {
                }
                if (!WaitForExit(30000))
                    process.Kill();
            }
            process.Dispose();
        }
    }
}
