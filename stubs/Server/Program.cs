// Stand-in for the event server the app talks to, which cannot be had: the API routes under
// /general/ with their HTTP Basic checks, and the chat and social-feed SignalR hubs, working on the
// data of a JSON file kept in memory. Start: EventServer --urls http://127.0.0.1:5080 --data data.json
using System;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace EventServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// The server for "--urls" and "--data" (the data file, data.json beside the server by default).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var dataFile = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            builder.Services.AddSingleton(new Store(dataFile));
            builder.Services.AddSingleton<ChatState>();
            builder.Services.AddSingleton<FeedState>();
            builder.Services.AddSignalR(o => o.MaximumReceiveMessageSize = 1024 * 1024);
            var app = builder.Build();
            var store = app.Services.GetRequiredService<Store>();

            app.MapHub<ChatHub>("/chatHub");
            app.MapHub<SocialHub>("/socialHub");

            // A photo of the gallery, at the address the gallery gives it.
            app.MapGet("/general/Photo/{id:int}", (int id) =>
            {
                lock (store.Lock)
                {
                    var photo = store.Events.SelectMany(e => Store.Records(e, "Gallery")).FirstOrDefault(p => (int)p["ID"] == id);
                    return photo == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String((string)photo["Image"]), "image/png");
                }
            });

            var api = app.MapGroup("/general");
            api.AddEndpointFilter(async (context, next) =>
                IsAuthorized(context.HttpContext.Request, store) ? await next(context) : Results.Unauthorized());
            Routes.Map(api, store);
            return app;
        }

        static bool IsAuthorized(HttpRequest request, Store store)
        {
            if (!AuthenticationHeaderValue.TryParse(request.Headers.Authorization, out var header) || header.Scheme != "Basic" || header.Parameter == null)
                return false;
            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter));
            }
            catch (FormatException)
            {
                return false;
            }
            var colon = credentials.IndexOf(':');
            lock (store.Lock)
                return colon >= 0 && store.IsAccount(credentials.Substring(0, colon), credentials.Substring(colon + 1));
        }
    }

    /// <summary>
    /// The answers: a JSON body in the app's PascalCase, compact; or a status with a reason phrase.
    /// </summary>
    static class Answer
    {
        public static IResult Json(JsonNode node) => node == null ? Results.NotFound() : Results.Text(node.ToJsonString(), "application/json");

        public static IResult Refuse(HttpContext context, int status, string reason)
        {
            context.Response.StatusCode = status;
            context.Features.Get<IHttpResponseFeature>().ReasonPhrase = reason;
            return Results.Empty;
        }

        public static async Task<JsonObject> Body(HttpRequest request) => (await JsonNode.ParseAsync(request.Body))?.AsObject();
    }
}
