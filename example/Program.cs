/*
 * Starts the app in real time and feeds it the commands typed on standard input. Settings: AR_DATA
 * is the app's data folder (persistentDataPath); http_proxy points the app's server address at the
 * content server stand-in.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

public static class Program
{
    public static void Main()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "ArGuide.slnx"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
        App app = new App(root, Environment.GetEnvironmentVariable("AR_DATA") ?? Path.Combine(root, "data"), true);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            if (lines.TryTake(out string line))
            {
                Console.WriteLine("> " + line);
                string output = app.Run(line);
                if (output == null) break;
                if (output.Length > 0) Console.WriteLine(output);
            }
            app.Frame();
        }
    }
}
