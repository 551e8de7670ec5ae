// Stand-in for the MSign sign-in and the app's token service: tokens live in memory only.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace ZALREVIA.Backend;

public class Auth
{
    public record Session(string Idnp, string Idno, DateTime Expires);

    readonly ConcurrentDictionary<string, Session> accessTokens = new();
    readonly ConcurrentDictionary<string, string> refreshTokens = new();
    readonly DataStore store;

    public Auth(DataStore store) => this.store = store;

    /// <summary>
    /// Lifetime of an access token; a refresh token lasts until the stand-in stops.
    /// </summary>
    public static TimeSpan AccessLifetime { get; set; } = TimeSpan.FromMinutes(30);

    /// <summary>
    /// The seeded citizen: Data/citizen.json.
    /// </summary>
    public JsonNode Citizen => store["citizen"];

    public string IssueAccess(string idnp, string idno = null)
    {
        var token = "at-" + Guid.NewGuid().ToString("N");
        accessTokens[token] = new Session(idnp, idno, DateTime.UtcNow + AccessLifetime);
        return token;
    }

    public string IssueRefresh(string idnp)
    {
        var token = "rt-" + Guid.NewGuid().ToString("N");
        refreshTokens[token] = idnp;
        return token;
    }

    public string IdnpOfRefresh(string refreshToken) =>
        refreshToken != null && refreshTokens.TryGetValue(refreshToken, out var idnp) ? idnp : null;

    /// <summary>
    /// The session of the request's "Authorization: Bearer" token, or null when it is missing,
    /// unknown or expired.
    /// </summary>
    public Session SessionOf(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            return null;
        return accessTokens.TryGetValue(header[7..].Trim(), out var session) && session.Expires > DateTime.UtcNow
            ? session
            : null;
    }
}

public static class AuthExtensions
{
    /// <summary>
    /// Answers 401 to a call without a valid access token.
    /// </summary>
    public static TBuilder RequireToken<TBuilder>(this TBuilder builder, Auth auth) where TBuilder : IEndpointConventionBuilder =>
        builder.AddEndpointFilter(async (context, next) =>
            auth.SessionOf(context.HttpContext) == null ? Results.Unauthorized() : await next(context));
}
