// Stand-in for the remote services the apps call: sign-in, register, user settings and password reset.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Services;

/// <summary>
/// Account endpoints over one JSON list kept through Store.Locked under users.json. Each handler
/// reads its input, finds or changes users inside the Locked callback, and answers either with
/// UserObject or with an "errors" map keyed by field.
/// </summary>
static class Accounts
{
    const string UsersFile = "users.json";

    // POST /auth-external  {"username","password"[,"rg_api_key","bridge_tag"]}; username may also be the email.
    public static async Task<IResult> SignIn(HttpRequest req)
    {
        // Missing username or password become "", so lookup and hashing never see null; an empty
        // login matches no user because Same trims and compares it with a non-empty name or email.
        var body = await Body(req);
        string login = Str(body, "username") ?? "", password = Str(body, "password") ?? "";
        var user = Store.Locked(UsersFile, save: true, users =>
        {
            // A login matches either the username or the email, trimmed and case-insensitive, and
            // the first such user in the list wins.
            var u = users.OfType<JsonObject>().FirstOrDefault(x => Same(Str(x, "username"), login) || Same(Str(x, "email"), login));
            if (u == null || Store.Hash(Str(u, "salt") ?? "", password) != Str(u, "password_sha256")) return null;
            // last_login is written only on a successful match, and before the copy, so the
            // response already carries the new time.
            u["last_login"] = Store.Now();
            // A detached copy is returned because a JsonNode can have only one parent, and the
            // stored node stays in the list.
            return u.DeepClone().AsObject();
        });
        // An unknown login and a wrong password give the same 401, so the reply does not show
        // which of the two failed.
        return user == null ? Errors(401, "login", "Invalid username or password.") : UserObject(user);
    }

    // POST /users  {"payload":{"username","email","password","password_repeat","source_id","groups":{"add":"1"}},"key"}
    public static async Task<IResult> Register(HttpRequest req)
    {
        var body = await Body(req);
        // The fields may sit under "payload" or directly at the top level of the body.
        var p = body["payload"] as JsonObject ?? body;
        string? username = Str(p, "username"), email = Str(p, "email"), password = Str(p, "password");
        // Username and email are checked independently and both errors are kept; the password
        // checks are chained, so only the first failing one is reported. Example: a taken username
        // and password "abc" give two entries.
        var errors = new Dictionary<string, string>();
        var user = Store.Locked(UsersFile, save: true, users =>
        {
            var all = users.OfType<JsonObject>().ToList();
            // Duplicates are found with Same, so "Bob " collides with an existing "bob".
            if (string.IsNullOrWhiteSpace(username)) errors["username"] = "The username field is required.";
            else if (all.Any(x => Same(Str(x, "username"), username))) errors["username"] = "The username has already been taken.";
            if (string.IsNullOrWhiteSpace(email)) errors["email"] = "The email field is required.";
            else if (all.Any(x => Same(Str(x, "email"), email))) errors["email"] = "The email has already been taken.";
            if (string.IsNullOrEmpty(password)) errors["password"] = "The password field is required.";
            else if (password.Length < 6) errors["password"] = "The password must be at least 6 characters.";
            else if (password != Str(p, "password_repeat")) errors["password_repeat"] = "The passwords do not match.";
            // No user is added while any error is recorded, and the callback result null selects
            // the 422 reply below.
            if (errors.Count > 0) return null;

            // The new id is one above the largest stored id; users without an id count as 0.
            // Example: ids 1001 and 1005 give 1006, and an empty list gives 1001 through
            // DefaultIfEmpty(1000).
            var salt = Store.NewSalt();
            var u = new JsonObject
            {
                ["id"] = all.Select(x => (long?)x["id"] ?? 0).DefaultIfEmpty(1000).Max() + 1,
                ["username"] = username!.Trim(),
                ["email"] = email!.Trim(),
                ["salt"] = salt,
                ["password_sha256"] = Store.Hash(salt, password!),
                ["name"] = null,
                ["metadata"] = null,
                ["source_id"] = p["source_id"]?.DeepClone(),
                ["created_at"] = Store.Now(),
                ["last_login"] = null,
                ["user_products"] = new JsonArray(),
            };
            users.Add(u);
            return u.DeepClone().AsObject();
        });
        // All collected messages go out together as {"errors":{field:message,...}} with status
        // 422.
        return user == null ? Results.Json(new { errors }, statusCode: 422) : UserObject(user);
    }

    // POST /users/{id}  {"name":..., "user_meta":"<json string>"}
    public static async Task<IResult> UpdateUser(long id, HttpRequest req)
    {
        var body = await Body(req);
        var user = Store.Locked(UsersFile, save: true, users =>
        {
            // Users are matched by numeric id; if none matches, the 404 below is returned.
            var u = users.OfType<JsonObject>().FirstOrDefault(x => (long?)x["id"] == id);
            if (u == null) return null;
            // ContainsKey is used so an explicit "name": null clears the name, while an absent key
            // leaves it unchanged.
            if (body.ContainsKey("name")) u["name"] = body["name"]?.DeepClone();
            // A JSON string is stored as its text and any other value as its serialized JSON (5
            // becomes "5"); a JSON null is not a JsonNode, so it leaves metadata unchanged.
            if (body["user_meta"] is JsonNode meta)
                u["metadata"] = meta.GetValueKind() == JsonValueKind.String ? meta.GetValue<string>() : meta.ToJsonString();
            return u.DeepClone().AsObject();
        });
        return user == null ? Errors(404, "user", "Not found.") : UserObject(user);
    }

    // POST /forgot-password  form email=...; an address that is not name@domain.tld is refused (422), any other
    // request is only recorded in state/password_resets.json.
    public static async Task<IResult> ForgotPassword(HttpRequest req)
    {
        // The address comes from a form field when the request is a form, otherwise from the query
        // string.
        string? email = req.HasFormContentType ? (await req.ReadFormAsync())["email"].ToString() : req.Query["email"].ToString();
        if (string.IsNullOrWhiteSpace(email)) return Errors(422, "email", "The email field is required.");
        if (!System.Net.Mail.MailAddress.TryCreate(email.Trim(), out var address) || !address.Host.Contains('.'))
            return Errors(422, "email", "The email must be a valid email address.");
        // Every valid request is appended whether or not an account uses that address; the
        // callback's 0 is ignored.
        Store.Locked("password_resets.json", save: true, list =>
        {
            list.Add(new JsonObject { ["email"] = email.Trim(), ["at"] = Store.Now(), ["host"] = req.Host.Host });
            return 0;
        });
        // The reply is the same for known and unknown addresses.
        return Results.Json(new { message = "If that address has an account, a reset link is on its way." });
    }

    // The UserObject shape of 001_JallaTraCoreModels/src/Pivot.cs, never with the password. The apps treat any
    // body containing "error" as a failure, so that substring is JSON-escaped wherever user data holds it.
    static IResult UserObject(JsonObject u)
    {
        var id = (long)u["id"]!;
        var results = new JsonObject
        {
            ["id"] = id,
            ["username"] = Str(u, "username"),
            ["email"] = Str(u, "email"),
            ["name"] = u["name"]?.DeepClone(),
            ["metadata"] = u["metadata"]?.DeepClone(),
            ["source_id"] = u["source_id"]?.DeepClone(),
            ["created_at"] = Str(u, "created_at"),
            ["last_login"] = Str(u, "last_login"),
            ["ip_address"] = "127.0.0.1",
            ["groups"] = new JsonArray(new JsonObject
            {
                ["id"] = 1,
                ["name"] = "Registered",
                ["pivot"] = new JsonObject { ["user_id"] = id.ToString(), ["group_id"] = "1" },
                ["slug"] = "registered",
                ["slug_legacy"] = "registered",
            }),
            ["user_products"] = u["user_products"]?.DeepClone() ?? new JsonArray(),
        };
        // These keys are always sent, each with null, so the reply carries every field of the
        // shape.
        foreach (var k in new[] { "birthdate", "auto_location_id", "user_location_id", "post_count", "referrer", "facebook_id",
                     "has_picture", "undertitle", "biography", "scouting_report", "twitter_username", "notes", "has_headshot",
                     "lastactivity", "access_chat", "rank_index", "last_email_synced_at", "slug", "slug_legacy", "blog" })
            results[k] = null;
        var json = new JsonObject { ["data"] = new JsonObject { ["results"] = results } }.ToJsonString(Store.Compact).Replace("error", "\\u0065rror");
        return Results.Text(json, "application/json");
    }

    /// <summary>
    /// Single-field errors use the same {"errors":{field:message}} shape as Register's 422.
    /// </summary>
    static IResult Errors(int status, string field, string message) =>
        Results.Json(new { errors = new Dictionary<string, string> { [field] = message } }, statusCode: status);

    /// <summary>
    /// Property names are read case-insensitively, so "Username" also fills "username". Invalid
    /// JSON or a non-object body gives an empty object, so handlers see missing fields instead of
    /// an exception.
    /// </summary>
    static async Task<JsonObject> Body(HttpRequest req)
    {
        var text = await new StreamReader(req.Body).ReadToEndAsync();
        try { return JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject ?? new(); }
        catch (JsonException) { return new JsonObject(); }
    }

    /// <summary>
    /// Strings come back unwrapped, numbers and booleans as their JSON text ("5", "true"), and an
    /// absent key, a JSON null, an object or an array as null.
    /// </summary>
    static string? Str(JsonObject o, string key) =>
        o[key] is JsonValue v ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()) : null;

    /// <summary>
    /// Two nulls are never the same, so a user without an email cannot be matched by email.
    /// </summary>
    static bool Same(string? a, string? b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
}
