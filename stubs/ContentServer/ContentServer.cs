// Stand-in for the app's content server: serves a folder over HTTP on 127.0.0.1 with HEAD
// (Content-Length) and byte ranges; the app reaches it through the http_proxy setting.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class ContentServer
{
    readonly string folder;
    readonly int bytesPerSecond;
    readonly TcpListener listener;

    public int Port { get; }

    public ContentServer(string folder, int port, int bytesPerSecond = 0)
    {
        this.folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder)) + Path.DirectorySeparatorChar;
        this.bytesPerSecond = bytesPerSecond;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Start()
    {
        new Thread(AcceptLoop) { IsBackground = true, Name = "ContentServer" }.Start();
    }

    public void Stop()
    {
        listener.Stop();
    }

    void AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; } // listener stopped
            Task.Run(() => Handle(client));
        }
    }

    void Handle(TcpClient client)
    {
        using (client)
        {
            client.ReceiveTimeout = 30000;
            try { Serve(client.GetStream()); }
            catch (Exception) { } // client hung up or sent a malformed request
        }
    }

    void Serve(NetworkStream stream)
    {
        var reader = new StreamReader(stream, Encoding.ASCII);
        string requestLine = reader.ReadLine();
        if (string.IsNullOrEmpty(requestLine)) return;
        string range = null;
        for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
            if (line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase))
                range = line.Substring(6).Trim();

        string[] parts = requestLine.Split(' ');
        string method = parts[0].ToUpperInvariant();
        string target = parts.Length > 1 ? parts[1] : "/";
        if (Uri.TryCreate(target, UriKind.Absolute, out Uri absolute) && absolute.Scheme.StartsWith("http"))
            target = absolute.AbsolutePath;
        int query = target.IndexOfAny(new[] { '?', '#' });
        if (query >= 0) target = target.Substring(0, query);
        string relative = Uri.UnescapeDataString(target).TrimStart('/');
        string path = Path.GetFullPath(Path.Combine(folder, relative));

        if (!path.StartsWith(folder, StringComparison.Ordinal) || !File.Exists(path))
        {
            WriteHead(stream, "404 Not Found", 0, null);
            return;
        }

        long total = new FileInfo(path).Length;
        if (method == "HEAD")
        {
            WriteHead(stream, "200 OK", total, null);
            return;
        }

        long start = 0, end = total - 1;
        bool partial = range != null && range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase);
        if (partial)
        {
            string[] bounds = range.Substring(6).Split('-');
            start = long.Parse(bounds[0]);
            if (bounds.Length > 1 && bounds[1].Trim() != "") end = Math.Min(end, long.Parse(bounds[1]));
            if (start >= total || start > end)
            {
                WriteHead(stream, "416 Range Not Satisfiable", 0, "Content-Range: bytes */" + total + "\r\n");
                return;
            }
        }

        long length = end - start + 1;
        if (partial) WriteHead(stream, "206 Partial Content", length, $"Content-Range: bytes {start}-{end}/{total}\r\n");
        else WriteHead(stream, "200 OK", total, null);

        using var file = File.OpenRead(path);
        file.Seek(start, SeekOrigin.Begin);
        var buffer = new byte[bytesPerSecond > 0 ? 1024 : 65536];
        int delay = bytesPerSecond > 0 ? Math.Max(1, 1024 * 1000 / bytesPerSecond) : 0;
        while (length > 0)
        {
            int read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
            if (read <= 0) break;
            stream.Write(buffer, 0, read);
            length -= read;
            if (delay > 0 && length > 0) Thread.Sleep(delay);
        }
    }

    static void WriteHead(Stream stream, string status, long contentLength, string extra)
    {
        string head = $"HTTP/1.1 {status}\r\nContent-Type: application/octet-stream\r\n" +
                      $"Content-Length: {contentLength}\r\n{extra}Connection: close\r\n\r\n";
        byte[] bytes = Encoding.ASCII.GetBytes(head);
        stream.Write(bytes, 0, bytes.Length);
    }

    public static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: ContentServer FOLDER PORT [BYTES_PER_SECOND]");
            Environment.Exit(2);
        }
        var server = new ContentServer(args[0], int.Parse(args[1]), args.Length > 2 ? int.Parse(args[2]) : 0);
        server.Start();
        Console.WriteLine($"content server: serving {args[0]} on http://127.0.0.1:{server.Port}");
        Thread.Sleep(Timeout.Infinite);
    }
}
