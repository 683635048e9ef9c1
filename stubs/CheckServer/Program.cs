// Plain stand-in for the check, key-frame and word-cloud servers, not the real servers: it does no
// detection, key-frame extraction, drawing or database work. It listens on 127.0.0.1 ports 6001,
// 6066, 6088 and 6002, prints one line for each request (method, port, path, body or query) and
// answers only what the pages read:
//   POST /{site}list     (6001, CSI's 检测 through HttpRequest.POST)  plain text "ok"
//   POST /checkVideo     (6066, CSI's video check and KeyFrame)       {"code":200,"value":[]}
//   POST /checkFakeInfo  (6088, DFI's 检测)                          {"code":200,"value":0}
//   GET  /loadhtml       (6002, WordImg through wordimgurl)          a blank 1x1 PNG
var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();
int[] ports = { 6001, 6066, 6088, 6002 };
foreach (int port in ports)
    app.Urls.Add("http://127.0.0.1:" + port);

app.Use(async (context, next) =>
{
    context.Request.EnableBuffering();
    string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
    context.Request.Body.Position = 0;
    string query = Uri.UnescapeDataString(context.Request.QueryString.Value);
    Console.WriteLine($"{context.Request.Method} {context.Connection.LocalPort} {context.Request.Path}{query} {body}");
    await next();
});

byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

app.MapPost("/{path:regex(^\\w*list$)}", () => "ok");  // an empty site (the rumour platforms) posts to /list
app.MapPost("/checkVideo", () => Results.Json(new { code = 200, value = Array.Empty<string>() }));
app.MapPost("/checkFakeInfo", () => Results.Json(new { code = 200, value = 0 }));
app.MapGet("/loadhtml", () => Results.File(blankPng, "image/png"));

Console.WriteLine("Check, key-frame and word-cloud stand-in listening on 127.0.0.1 ports " + string.Join(", ", ports));
app.Run();
