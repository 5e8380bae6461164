// Stand-in of the game's web servers: serves www/ on 127.0.0.1 by URL path, whatever the host.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class WebStandIn
{
    public static string DefaultRoot
    {
        get { return Path.Combine(AppContext.BaseDirectory, "www"); }
    }

    public static string Start(string wwwRoot, int port = 0)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() => Serve(listener, Path.GetFullPath(wwwRoot)));
        return "http://127.0.0.1:" + port;
    }

    static async Task Serve(HttpListener listener, string root)
    {
        while (true)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            _ = Task.Run(() => Answer(context, root));
        }
    }

    static void Answer(HttpListenerContext context, string root)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        if (context.Request.HttpMethod == "POST")
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            string line = "POST " + path;
            foreach (string key in form.AllKeys)
                line += " " + key + "=" + form[key];
            Console.WriteLine(line);
        }
        string file = Path.Combine(root, path.TrimStart('/'));
        byte[] bytes = new byte[0];
        if (File.Exists(file))
            bytes = File.ReadAllBytes(file);
        else
            context.Response.StatusCode = 404;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 0;
        Console.WriteLine(WebStandIn.Start(WebStandIn.DefaultRoot, port));
        Thread.Sleep(Timeout.Infinite);
    }
}
