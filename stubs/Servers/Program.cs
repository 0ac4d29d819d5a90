// Stands in for the outside web services the app and its libraries call: Google's Maps web APIs
// (reverse geocoding and directions), Firebase Cloud Messaging with the OAuth token endpoint its
// service-account credential asks, Twilio's Messages API and SendGrid's mail send. Each answer is
// worked out from the request; every request is recorded and listed by GET /requests[?path=part].
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

var places = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "places.json"))).AsArray();
var requests = new ConcurrentQueue<Recorded>();
var accessTokens = new ConcurrentDictionary<string, bool>();

app.Use(async (context, next) =>
{
    var request = context.Request;
    request.EnableBuffering();
    var body = await new StreamReader(request.Body, Encoding.UTF8, leaveOpen: true).ReadToEndAsync();
    request.Body.Position = 0;
    if (request.Path != "/requests")
        requests.Enqueue(new Recorded(request.Method, request.Path.Value, request.QueryString.Value, body));
    await next();
});

app.MapGet("/requests", (string path) =>
    Results.Json(requests.Where(r => path == null || r.path.Contains(path))));

// Google Maps: reverse geocoding from places.json. The nearest place answers, most precise result
// first (its street address, then its route, local area, state and country), as Google orders them.
// With result_type only the results of that type are given, each with its own level and those above.
string[] levels = { "street_number", "route", "administrative_area_level_2", "administrative_area_level_1", "country" };
app.MapGet("/maps/api/geocode/json", (string latlng, string result_type) =>
{
    if (!TryPoint(latlng, out var lat, out var lng))
        return Results.Json(new { status = "INVALID_REQUEST", results = Array.Empty<object>() });
    var place = places.OrderBy(p => Distance(lat, lng, (double)p["lat"], (double)p["lng"])).First();
    var results = new List<object>();
    for (var level = 0; level < levels.Length; level++)
    {
        var type = level == 0 ? "street_address" : levels[level];
        if (result_type != null && !result_type.Split('|').Contains(type))
            continue;
        var components = levels.Skip(level)
            .Select(l => new { long_name = (string)place[l], short_name = (string)place[l], types = new[] { l } }).ToList();
        results.Add(new
        {
            address_components = components,
            formatted_address = string.Join(", ", components.Select(c => c.long_name)),
            geometry = new { location = new { lat = (double)place["lat"], lng = (double)place["lng"] } },
            types = new[] { type }
        });
    }
    return Results.Json(new { status = results.Count > 0 ? "OK" : "ZERO_RESULTS", results });
});

// Google Maps: directions as the straight legs origin → waypoints → destination.
app.MapGet("/maps/api/directions/json", (string origin, string destination, string waypoints) =>
{
    var stops = (waypoints ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries).Where(w => w != "optimize:true");
    var points = new List<(double, double)>();
    foreach (var text in stops.Prepend(origin).Append(destination))
    {
        if (!TryPoint(text, out var lat, out var lng))
            return Results.Json(new { status = "INVALID_REQUEST", routes = Array.Empty<object>() });
        points.Add((lat, lng));
    }
    return Results.Json(new { status = "OK", routes = new[] { new { overview_polyline = new { points = EncodePolyline(points) } } } });
});

// The OAuth token endpoint a service-account credential posts its signed assertion to.
app.MapPost("/token", (HttpRequest request) =>
{
    var form = request.HasFormContentType ? request.Form : null;
    if (form == null || form["grant_type"] != "urn:ietf:params:oauth:grant-type:jwt-bearer" || string.IsNullOrEmpty(form["assertion"]))
        return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
    var token = "ya29." + Guid.NewGuid().ToString("N");
    accessTokens[token] = true;
    return Results.Json(new { access_token = token, expires_in = 3600, token_type = "Bearer" });
});

// Firebase Cloud Messaging, HTTP v1: needs a token from /token and a message with one target.
app.MapPost("/v1/projects/{project}/messages:send", (string project, HttpRequest request, JsonObject body) =>
{
    var authorization = request.Headers.Authorization.ToString();
    if (!authorization.StartsWith("Bearer ") || !accessTokens.ContainsKey(authorization.Substring(7)))
        return Results.Json(new { error = new { code = 401, status = "UNAUTHENTICATED" } }, statusCode: 401);
    var message = body?["message"];
    if (message == null || message["token"] == null && message["topic"] == null && message["condition"] == null)
        return Results.Json(new { error = new { code = 400, status = "INVALID_ARGUMENT" } }, statusCode: 400);
    return Results.Json(new { name = $"projects/{project}/messages/{Guid.NewGuid():N}" });
});

// Twilio: Messages.json, a form post authenticated with the account sid.
app.MapPost("/2010-04-01/Accounts/{sid}/Messages.json", (string sid, HttpRequest request) =>
{
    var authorization = request.Headers.Authorization.ToString();
    var user = authorization.StartsWith("Basic ")
        ? Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(':')[0] : null;
    if (user != sid)
        return Results.Json(new { code = 20003, message = "Authenticate", status = 401 }, statusCode: 401);
    var form = request.Form;
    if (string.IsNullOrEmpty(form["To"]) || string.IsNullOrEmpty(form["Body"]) || string.IsNullOrEmpty(form["From"]) && string.IsNullOrEmpty(form["MessagingServiceSid"]))
        return Results.Json(new { code = 21604, message = "A 'To', 'Body' and 'From' or 'MessagingServiceSid' are required.", status = 400 }, statusCode: 400);
    var messageSid = "SM" + Guid.NewGuid().ToString("N");
    return Results.Json(new
    {
        sid = messageSid, account_sid = sid, to = (string)form["To"], from = (string)form["From"], body = (string)form["Body"],
        messaging_service_sid = (string)form["MessagingServiceSid"], status = "queued", num_segments = "1", direction = "outbound-api",
        uri = $"/2010-04-01/Accounts/{sid}/Messages/{messageSid}.json"
    }, statusCode: 201);
});

// SendGrid: mail send takes a message with a sender and at least one recipient.
app.MapPost("/v3/mail/send", (JsonObject body) =>
    body?["from"]?["email"] != null && body["personalizations"]?[0]?["to"]?[0]?["email"] != null
        ? Results.StatusCode(202)
        : Results.Json(new { errors = new[] { new { message = "The from and personalizations.to fields are required." } } }, statusCode: 400));

app.Run();

static bool TryPoint(string text, out double lat, out double lng)
{
    var parts = (text ?? "").Split(',');
    lat = lng = 0;
    return parts.Length == 2
        && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
        && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng);
}

// Great-circle distance in kilometres.
static double Distance(double lat1, double lng1, double lat2, double lng2)
{
    double Rad(double degrees) => degrees * Math.PI / 180;
    var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
    return 2 * 6371 * Math.Asin(Math.Sqrt(a));
}

// Google's encoded polyline: each coordinate in 1e-5 degrees as the difference from the previous
// point, zig-zag signed, in 5-bit chunks (0x20 marks a following chunk) offset by 63.
static string EncodePolyline(List<(double Lat, double Lng)> points)
{
    var encoded = new StringBuilder();
    long lastLat = 0, lastLng = 0;
    foreach (var (lat, lng) in points)
    {
        long latE5 = (long)Math.Round(lat * 1e5), lngE5 = (long)Math.Round(lng * 1e5);
        foreach (var delta in new[] { latE5 - lastLat, lngE5 - lastLng })
        {
            var value = delta < 0 ? ~(delta << 1) : delta << 1;
            while (value >= 0x20)
            {
                encoded.Append((char)((0x20 | (value & 0x1f)) + 63));
                value >>= 5;
            }
            encoded.Append((char)(value + 63));
        }
        (lastLat, lastLng) = (latE5, lngE5);
    }
    return encoded.ToString();
}

record Recorded(string method, string path, string query, string body);
