// Part of the server stand-in: the app's wire format. A list travels as a JSON string that holds the JSON
// list ("[]" when empty); a post answers with a JSON string message.
using System.Text.Json;

namespace ServerStandIn;

public static class Wire
{
    static readonly JsonSerializerOptions Options = new() { PropertyNamingPolicy = null };

    public static IResult List<T>(IEnumerable<T> rows) =>
        Results.Content(JsonSerializer.Serialize(JsonSerializer.Serialize(rows.ToList(), Options)), "application/json");

    public static IResult Message(string text) => Results.Content(JsonSerializer.Serialize(text), "application/json");

    /// <summary>The server's own base URL, as the phone reached it.</summary>
    public static string Self(HttpRequest request) => request.Scheme + "://" + request.Host;
}
