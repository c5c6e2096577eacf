/*
 * Runs the game host as a separate dotnet process on its own temporary data folder and talks to it
 * line by line. Commands go to standard input, and the output handler queues every printed line
 * until Screen takes it. Screen sends a batch followed by show and collects lines up to the first
 * [end] marker, and Last cuts that text down to the final screen block. Dispose asks the host to
 * quit, kills it if it has not exited after ten seconds, and deletes the data folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The real start (host/) in a child process with its own data folder, fed typed lines.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string Data;
    readonly Process process;
    readonly BlockingCollection<string> lines = new BlockingCollection<string>();
    public readonly List<string> All = new List<string>();

    public static string NewDataFolder()
    {
        // Each run gets a fresh folder named by a GUID without dashes, so runs do not share save
        // files.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public GameRun(string data = null, params string[] options)
    {
        Data = data ?? NewDataFolder();
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "host.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(Data);
        foreach (string o in options) info.ArgumentList.Add(o);
        process = Process.Start(info);
        // A null line means standard output has closed; CompleteAdding then makes Screen's wait
        // end at once instead of running out its timeout.
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); else lines.CompleteAdding(); };
        process.BeginOutputReadLine();
    }

    /// <summary>Runs the commands, then "show"; returns all that was printed since the last call.</summary>
    public string Screen(params string[] commands)
    {
        foreach (string c in commands.Append("show")) process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
        List<string> got = new List<string>();
        string line;
        // Reading stops at the first [end] line, after 60 seconds with no new line, or once output
        // has closed; lines printed after [end] stay queued for the next call.
        while (lines.TryTake(out line, TimeSpan.FromSeconds(60)))
        {
            got.Add(line);
            if (line == "[end]") break;
        }
        All.AddRange(got);
        return string.Join("\n", got);
    }

    /// <summary>The lines of the last screen only.</summary>
    public static string Last(string output)
    {
        int i = output.LastIndexOf("[screen]");
        return i < 0 ? "" : output.Substring(i);
    }

    public bool Exited(int seconds = 20)
    {
        process.StandardInput.Close();
        return process.WaitForExit(seconds * 1000);
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            try { process.StandardInput.WriteLine("quit"); process.StandardInput.Close(); } catch (IOException) { }
            if (!process.WaitForExit(10000)) process.Kill();
        }
        // An IOException while deleting is ignored, so a folder still in use does not fail the
        // test.
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }

    public static GameRun InEditor(string data = null)
    {
        GameRun g = new GameRun(data);
        g.Screen("click creatorModeButton", "click createButton 1");
        return g;
    }
}
