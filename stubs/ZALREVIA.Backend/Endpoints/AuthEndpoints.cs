// Stand-in for the MSign sign-in and the token refresh: the seeded citizen (Data/citizen.json) is
// signed in without a password, as the phone stand-in's WebAuthenticator asks.
using System.Text.Json.Nodes;

namespace ZALREVIA.Backend.Endpoints;

public static class AuthEndpoints
{
    /// <summary>
    /// Body of the refresh as NetworkManager.RefreshAccessToken and SecurityService.TryChangeRole send it.
    /// </summary>
    public record RefreshRequest(string RefreshToken, bool IsLegal, string Idno);

    public static void MapAuth(this WebApplication app, Auth auth)
    {
        // Signs the citizen in and redirects to the app's callback with the tokens and the
        // citizen's data in the query, each value URL-encoded.
        app.MapGet("/v1/authorization/login", (string redirect_uri = null) =>
        {
            var citizen = auth.Citizen;
            var idnp = (string)citizen["idnp"];
            // The companies as the app keeps them in company_data: "name+idno" entries joined by commas.
            var companies = string.Join(",", citizen["companies"].AsArray().Select(c => (string)c["name"] + "+" + (string)c["idno"]));
            var values = new Dictionary<string, string>
            {
                ["access_token"] = auth.IssueAccess(idnp),
                ["refresh_token"] = auth.IssueRefresh(idnp),
                ["first_name"] = (string)citizen["firstName"],
                ["last_name"] = (string)citizen["lastName"],
                ["idnp"] = idnp,
                ["email"] = (string)citizen["email"],
                ["company_data"] = companies,
            };
            var callback = string.IsNullOrEmpty(redirect_uri) ? "mpass-auth://callback" : redirect_uri;
            var query = string.Join("&", values.Select(v => v.Key + "=" + Uri.EscapeDataString(v.Value ?? "")));
            return Results.Redirect(callback + (callback.Contains('?') ? "&" : "?") + query);
        });

        // A new access token for the refresh token's citizen, scoped to the company Idno when
        // isLegal (the role switch); only a company of that citizen may be chosen.
        IResult Refresh(RefreshRequest body)
        {
            var idnp = auth.IdnpOfRefresh(body?.RefreshToken);
            if (idnp == null)
                return Results.Unauthorized();
            if (!body.IsLegal)
                return Results.Json(auth.IssueAccess(idnp));
            var citizen = auth.Citizen;
            var owns = (string)citizen["idnp"] == idnp
                && citizen["companies"].AsArray().Any(c => (string)c["idno"] == body.Idno);
            return owns ? Results.Json(auth.IssueAccess(idnp, body.Idno)) : Results.StatusCode(StatusCodes.Status403Forbidden);
        }

        app.MapPost("/v1/authorization/jwt/refresh", Refresh);
        app.MapPost("/v1/authorization/jwt/refreshroletoken", Refresh);
    }
}
