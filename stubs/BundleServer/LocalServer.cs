// Part of the stand-in servers (the asset-bundle CDN and the game's server): an HTTP server on this machine that answers one
// request at a time on its own thread, and their command line (PORT first, serving until Ctrl+C).
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public abstract class LocalServer : IDisposable
{
    protected readonly HttpListener Listener = new HttpListener();

    protected LocalServer(int port) { Url = "http://localhost:" + port + "/"; }

    /// <summary>The server's base URL on this machine</summary>
    public string Url { get; }

    protected void Listen()
    {
        Listener.Start();
        Task.Run(Serve);
    }

    public void Dispose()
    {
        if (Listener.IsListening) Listener.Stop();
        Listener.Close();
    }

    async Task Serve()
    {
        while (Listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await Listener.GetContextAsync().ConfigureAwait(false); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception) { }
        }
    }

    protected abstract void Answer(HttpListenerContext context);

    protected static void Write(HttpListenerContext context, int status, string contentType, string body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    /// <summary>
    /// A server's Main: starts it on the port that the first argument names, with the other arguments, tells what it
    /// serves and serves until Ctrl+C
    /// </summary>
    protected static int Run(string[] args, string usage, Func<int, string[], LocalServer> start, Func<string, string> serving)
    {
        int port;
        if (args.Length < 1 || !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: " + usage);
            return 2;
        }

        using (var server = start(port, args.Skip(1).ToArray()))
        {
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            Console.WriteLine(serving(server.Url));
            stop.Wait();
        }
        return 0;
    }
}
