// Stand-in for the game's servers (the API config service and the game's own API): it answers each
// request with a file from its data folder and logs every request. "METHOD /a/b/" is answered with
// FOLDER/METHOD/a/b/response.json; where that folder is missing, a folder named "_" in place of the
// last segment matches any segment; no file, 404. Each request is appended to FOLDER/requests.log.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string folder;
    readonly object logLock = new object();

    public GameServer(int port, string folder)
    {
        this.folder = folder;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            Answer(context);
        }
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        lock (logLock)
        {
            File.AppendAllText(Path.Combine(folder, "requests.log"),
                string.Join("\t", request.HttpMethod, request.Url.PathAndQuery, request.Headers["Authorization"], body) + "\n");
        }
        string file = FindResponse(request.HttpMethod, request.Url.AbsolutePath);
        byte[] answer = Encoding.UTF8.GetBytes(file == null ? "{\"detail\": \"Not found.\"}" : File.ReadAllText(file));
        context.Response.StatusCode = file == null ? 404 : 200;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    string FindResponse(string method, string path)
    {
        string[] segments = path.Trim('/').Split('/');
        string dir = Path.Combine(folder, method, Path.Combine(segments));
        if (!Directory.Exists(dir))
        {
            segments[segments.Length - 1] = "_";
            dir = Path.Combine(folder, method, Path.Combine(segments));
        }
        string file = Path.Combine(dir, "response.json");
        return File.Exists(file) ? file : null;
    }

    public static void Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.WriteLine("usage: GameServer PORT FOLDER");
            return;
        }
        GameServer server = new GameServer(int.Parse(args[0]), args[1]);
        server.Start();
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + args[0] + "/, answering from " + args[1]);
        Thread.Sleep(Timeout.Infinite);
    }
}
