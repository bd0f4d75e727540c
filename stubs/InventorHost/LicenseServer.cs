// Stand-in for the Release Check Expert license server, which can't be had here: a small HTTP
// listener on 127.0.0.1 that refuses every key.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace InventorHost;

public static class LicenseServer {
    /// <summary>Starts the listener on a free port and points the add-in's server setting at it.</summary>
    public static void Start() {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        new Thread(() => {
            while (true) {
                HttpListenerContext c = http.GetContext();
                byte[] body = Encoding.UTF8.GetBytes("this key is not valid.");
                c.Response.StatusCode = 403;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("RELEASECHECK_LICENSE_SERVER", "http://127.0.0.1:" + port);
    }
}
