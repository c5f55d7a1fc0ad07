// Stand-in for the LAC3 update server (not available): an HTTP server on 127.0.0.1 that answers GET and
// HEAD with the files of one folder: the version file version.json and the setups LAC3Setup_<version>.exe.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UpdateServerStandIn
{
    public class UpdateServer
    {
        private readonly string _folder;
        private readonly TcpListener _listener;

        /// <summary>Serves <paramref name="folder"/> on 127.0.0.1; port 0 takes a free port.</summary>
        public UpdateServer(string folder, int port = 0)
        {
            _folder = folder;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        public void Stop() => _listener.Stop();

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                // "GET /version.json HTTP/1.1", then headers up to an empty line; requests have no body.
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }

                var path = request.Length > 1
                    ? Path.Combine(_folder, Uri.UnescapeDataString(request[1].Split('?')[0].TrimStart('/')))
                    : _folder;
                var found = File.Exists(path);
                var body = found ? File.ReadAllBytes(path) : Encoding.ASCII.GetBytes("Not found");
                var head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
                    "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                if (request[0] != "HEAD")
                {
                    stream.Write(body, 0, body.Length);
                }
            }
        }
    }
}
