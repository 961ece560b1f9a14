// Stand-in for the upload server that the app shares to, which can't be had here; it does the
// work: for each connection it reads the file name, answers, reads the size, answers, receives
// that many bytes into its folder and answers with the link to the stored file. A connection that
// goes quiet is ended. Usage: UploadServer PORT FOLDER (it listens on 127.0.0.1).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class UploadServer
{
    const int QuietMilliseconds = 10000;

    public static void Main(string[] args)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("listening on " + listener.LocalEndpoint + ", storing in " + Path.GetFullPath(args[1]));
        Serve(listener, args[1]);
    }

    /// <summary>
    /// Serves each connection on a task of its own, until the listener stops.
    /// </summary>
    public static void Serve(TcpListener listener, string folder)
    {
        Directory.CreateDirectory(folder);
        while (true)
        {
            Socket client;
            try
            {
                client = listener.AcceptSocket();
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                return;
            }
            Task.Run(() => Receive(client, folder));
        }
    }

    static void Receive(Socket client, string folder)
    {
        string path = null;
        using (client)
        {
            try
            {
                client.ReceiveTimeout = QuietMilliseconds;
                byte[] buffer = new byte[65536];
                path = Path.Combine(folder, Path.GetFileName(Encoding.ASCII.GetString(buffer, 0, client.Receive(buffer))));
                client.Send(Encoding.ASCII.GetBytes("OK"));
                long size = long.Parse(Encoding.ASCII.GetString(buffer, 0, client.Receive(buffer)));
                client.Send(Encoding.ASCII.GetBytes("OK"));
                using (FileStream file = File.Create(path))
                {
                    for (long left = size; left > 0; )
                    {
                        int n = client.Receive(buffer, (int)Math.Min(buffer.Length, left), SocketFlags.None);
                        if (n == 0) throw new IOException("the connection closed before the end of the file");
                        file.Write(buffer, 0, n);
                        left -= n;
                    }
                }
                client.Send(Encoding.ASCII.GetBytes(new Uri(Path.GetFullPath(path)).AbsoluteUri));
                Console.WriteLine("stored " + path + ", " + size + " bytes");
            }
            catch (Exception e)
            {
                Console.WriteLine("upload ended: " + e.Message);
                if (path != null) File.Delete(path);
            }
        }
    }
}
