// Small replacement of the web server at 127.0.0.1:8000 that the scripts call, not the real one.
// DATA (default: data/ beside it) holds users.txt ("id name password" a line) and media/user_ID/*.obj.
// GET /userobjfiles/NAME/PASSWORD: a URL a line for each file of that user, sorted; GET /media/PATH: the file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class Server
{
    public const string Address = "http://127.0.0.1:8000/";

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data"));
        Console.WriteLine("listening on " + Address);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string data)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(Address);
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), data);
                }
                catch (Exception) when (!listener.IsListening)
                {
                }
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string data)
    {
        var path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
        byte[] body = null;
        if (path.Length == 3 && path[0] == "userobjfiles")
        {
            var user = File.ReadAllLines(Path.Combine(data, "users.txt")).Select(l => l.Split(' ')).FirstOrDefault(u => u.Length == 3 && u[1] == path[1] && u[2] == path[2]);
            if (user != null)
            {
                var folder = Path.Combine(data, "media", "user_" + user[0]);
                var files = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
                body = Encoding.UTF8.GetBytes(string.Concat(files.Select(f => Address + "media/user_" + user[0] + "/" + f + "\n")));
            }
        }
        else if (path.Length > 1 && path[0] == "media" && File.Exists(Path.Combine(data, Path.Combine(path))))
        {
            body = File.ReadAllBytes(Path.Combine(data, Path.Combine(path)));
        }
        context.Response.StatusCode = body == null ? 404 : 200;
        context.Response.OutputStream.Write(body ?? Encoding.UTF8.GetBytes("Not Found"));
        context.Response.Close();
    }
}
