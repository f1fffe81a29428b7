// Stand-in for the game's highscore server: it keeps the scores in a data file and answers
// GET /scores/page/{n} with that page, best first, ten a page, as {"scores":[{"name":..,"score":..}]}.
// Usage: HighscoresServer [url] [data file]; the url defaults to http://127.0.0.1:8642/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class HighscoresServer
{
    public const int PageSize = 10;

    public class Score
    {
        public string name { get; set; }
        public int score { get; set; }
    }

    public static int Main(string[] args)
    {
        var url = args.Length > 0 ? args[0] : "http://127.0.0.1:8642/";
        var data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "scores.json");
        Start(url, data);
        Console.Error.WriteLine("highscores on " + url);
        Task.Delay(-1).Wait();
        return 0;
    }

    /// <summary>Serves the scores of the data file on the url until the listener is stopped.</summary>
    public static HttpListener Start(string url, string dataFile)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Answer(context, dataFile);
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string dataFile)
    {
        var path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var response = context.Response;
        if (path.Length == 3 && path[0] == "scores" && path[1] == "page" && int.TryParse(path[2], out int page) && page >= 0)
        {
            var scores = JsonSerializer.Deserialize<Score[]>(File.ReadAllText(dataFile))
                .OrderByDescending(s => s.score)
                .Skip(page * PageSize)
                .Take(PageSize);
            var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { scores }));
            response.ContentType = "application/json";
            response.OutputStream.Write(body, 0, body.Length);
        }
        else
            response.StatusCode = 404;
        response.Close();
    }
}
