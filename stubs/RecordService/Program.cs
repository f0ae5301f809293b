// Replacement for the studio's record web service that LogEntryPoster posts to: an HTTP listener on
// 127.0.0.1 only that takes the POSTed form field log_line, prints it and appends it to a file.
// The game reaches it through a proxy setting (http_proxy=http://127.0.0.1:PORT), whatever the
// URL's host.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class RecordService
{
    /// <summary>
    /// Listens on the port (0: any free one) in the background.
    /// </summary>
    public static TcpListener Start(int port, string file)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Serve(client.GetStream(), file);
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Serve(NetworkStream stream, string file)
    {
        // The form is URL-encoded, so the whole request reads as ASCII.
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        int length = 0;
        string line;
        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
        {
            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
            {
                length = int.Parse(line.Substring(15).Trim());
            }
        }
        char[] body = new char[length];
        for (int read = 0, n = 1; read < length && n > 0; read += n)
        {
            n = reader.Read(body, read, length - read);
        }
        foreach (string field in new string(body).TrimEnd('\0').Split('&'))
        {
            string[] pair = field.Split('=', 2);
            if (pair[0] == "log_line" && pair.Length == 2)
            {
                string entry = WebUtility.UrlDecode(pair[1]);
                Console.WriteLine("record: " + entry);
                File.AppendAllText(file, entry + Environment.NewLine);
            }
        }
        byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK");
        stream.Write(reply, 0, reply.Length);
    }

    /// <summary>
    /// Arguments: the port (8089) and the file that keeps the lines (records.log).
    /// </summary>
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
        string file = Path.GetFullPath(args.Length > 1 ? args[1] : "records.log");
        Start(port, file);
        Console.WriteLine("Record service on 127.0.0.1:{0}, keeping lines in {1}", port, file);
        Thread.Sleep(Timeout.Infinite);
    }
}
