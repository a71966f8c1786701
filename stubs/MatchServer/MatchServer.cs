// Stand-in for the game's match server: on 127.0.0.1:PORT it answers
// GET /v1/facebookUsers/selectRandom?userCount=N with N users drawn at random from the names it was
// started with, as {"data":{"resultObject":[{"username":"..."}, ...]}}; anything else gets 404.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class MatchServer
{
    // dotnet run --project stubs/MatchServer -- PORT NAME...
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args.Skip(1).ToArray());
        Console.WriteLine("match server on http://127.0.0.1:" + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string[] names)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), names);
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    // The listener was stopped.
                }
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string[] names)
    {
        int count;
        HttpListenerRequest request = context.Request;
        if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/v1/facebookUsers/selectRandom"
            && int.TryParse(request.QueryString["userCount"], out count))
        {
            var users = names.OrderBy(name => Random.Shared.Next()).Take(count).Select(name => new { username = name });
            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { data = new { resultObject = users } }));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }
}
