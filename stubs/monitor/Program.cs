// Stand-in for the monitoring server (a server, not rebuilt here). It listens on 127.0.0.1 at
// the port given as its argument and takes each request as an HTTP proxy would: it prints the
// requested URL on a line of its own and answers 200.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Monitor
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    string requestLine = reader.ReadLine();
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }

                    if (requestLine != null)
                    {
                        Console.WriteLine(requestLine.Split(' ')[1]);
                    }

                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    writer.Flush();
                }
            }
        }
    }
}
