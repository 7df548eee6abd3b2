// A plain stand-in for the game server's vote API, not the game server itself. It knows the accounts
// given by --accounts a,b and keeps their votes in memory only.
using System.Collections.Concurrent;

var app = WebApplication.CreateBuilder(args).Build();
var accounts = (app.Configuration["accounts"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
var votes = new ConcurrentDictionary<string, DateTime>();

app.MapGet("/vote/check", (string name, HttpRequest request) =>
{
    if (string.IsNullOrEmpty(name) || !accounts.Contains(name))
        return Results.NotFound();
    var wait = votes.TryGetValue(name, out var last) ? last.AddHours(24) - DateTime.UtcNow : TimeSpan.Zero;
    if (wait > TimeSpan.Zero)
        return Results.Ok(new { canVote = false, timeRemainingMs = (long)wait.TotalMilliseconds });
    return Results.Ok(new { canVote = true, url = $"{request.Scheme}://{request.Host}/vote/site?name={Uri.EscapeDataString(name)}" });
});

// Stands in for the vote site and its call back to the game: records now as the name's vote.
app.MapGet("/vote/site", (string name) =>
{
    votes[name] = DateTime.UtcNow;
    return $"Vote recorded for {name}.";
});

app.Run();
