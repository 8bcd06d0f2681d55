// Stand-in for the app's sign-in, OTP, trial and content server: listens on 127.0.0.1 only (port from
// its argument, default 5080) and prints each request. Its data lies in data/ beside it; tokens and
// OTP sessions live in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class Server
{
    static readonly string data = Path.Combine(AppContext.BaseDirectory, "data");
    static readonly ConcurrentDictionary<string, string> signInTokens = new ConcurrentDictionary<string, string>();
    static readonly ConcurrentDictionary<string, string> demoTokens = new ConcurrentDictionary<string, string>();
    static readonly ConcurrentDictionary<string, string[]> otpSessions = new ConcurrentDictionary<string, string[]>();

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Server listening on http://127.0.0.1:" + port);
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
                Handle(context);
            }
        });
        return listener;
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
        string auth = request.Headers["Authorization"] ?? "";
        string token = auth.StartsWith("Token ") ? auth.Substring(6) : "";
        (int status, string body) = Answer(request.HttpMethod + " " + request.Url.AbsolutePath, form, token);
        Console.WriteLine("Server: " + request.HttpMethod + " " + request.Url.AbsolutePath + " " + status);
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static (int, string) Answer(string route, System.Collections.Specialized.NameValueCollection form, string token)
    {
        switch (route)
        {
            case "POST /api/login/":
                var users = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(Path.Combine(data, "users.json")));
                if (!users.Any(u => u["username"] == form["username"] && u["password"] == form["password"])) return (400, Json(new { error = "Invalid credentials" }));
                string signInToken = Guid.NewGuid().ToString("N");
                signInTokens[signInToken] = form["username"];
                return (200, Json(new { token = signInToken }));
            case "GET /api/auth/":
                return signInTokens.ContainsKey(token) ? (200, Json(new { message = "Authorized" })) : (401, "");
            case "POST /api/logout/":
                return signInTokens.TryRemove(token, out _) ? (200, Json(new { message = "Logged out" })) : (401, "");
            case "POST /api/otp/":
                string phone = form["phone_number"] ?? "";
                if (!Regex.IsMatch(phone, @"^\+[0-9]{8,15}$")) return (400, Json(new { error = "Invalid phone number" }));
                string session = Guid.NewGuid().ToString("N");
                string code = Random.Shared.Next(0, 1000000).ToString("D6");
                otpSessions[session] = new[] { phone, code };
                Console.WriteLine("Server: SMS to " + phone + ": your code is " + code);
                return (200, Json(new { session_token = session }));
            case "POST /api/otp/verify/":
                if (!otpSessions.TryGetValue(form["session_token"] ?? "", out string[] sent) || sent[0] != form["phone_number"] || sent[1] != form["security_code"])
                {
                    return (400, Json(new { error = "Wrong code" }));
                }
                otpSessions.TryRemove(form["session_token"], out _);
                string demoToken = Guid.NewGuid().ToString("N");
                demoTokens[demoToken] = form["name"] ?? "";
                return (200, Json(new { message = "Registration complete", token = demoToken }));
            case "GET /api/demo/auth/":
                // The trial check stays in force: the stand-in always answers that the trial is over.
                return demoTokens.TryGetValue(token, out string name) ? (200, Json(new { name, trialExpired = true })) : (401, "");
            case "GET /api/models-config":
            case "GET /api/models-config/curriculum/DEV":
                string curriculum = route.EndsWith("/DEV") ? "curriculum-dev.json" : "curriculum.json";
                return signInTokens.ContainsKey(token) ? (200, File.ReadAllText(Path.Combine(data, curriculum))) : (401, "");
            case "GET /demo/models":
                return demoTokens.ContainsKey(token) ? (200, File.ReadAllText(Path.Combine(data, "demo.json"))) : (401, "");
            case "GET /models/newcontent.txt":
                return (200, File.ReadAllText(Path.Combine(data, "newcontent.txt")));
            default:
                return (404, "");
        }
    }

    static string Json(object value) => JsonSerializer.Serialize(value);
}
