// Part of the stand-in servers (the asset-bundle CDN and the game's server): an HTTP server on this machine that answers one
// request at a time on its own thread.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public abstract class LocalServer : IDisposable
{
    protected readonly HttpListener Listener = new HttpListener();

    protected LocalServer(int port) { Port = port; }

    public int Port { get; private set; }

    /// <summary>The server's base URL on this machine</summary>
    public string Url { get { return "http://localhost:" + Port + "/"; } }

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
}
