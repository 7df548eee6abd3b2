/*
 * Serves a fake vote API from an HTTP listener on a free loopback port and points ApiHelper at it
 * through VOTE_API_URL, then checks how CanVoteAsync escapes names and maps replies. The static
 * constructor sets the variable before any test calls ApiHelper, whose client reads it only once.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UmbraLauncher;
using Xunit;

public class ApiHelperTests
{
    private static readonly HttpListener Server = new HttpListener();
    private static string lastRawUrl;

    // A local vote API: "a b&c" has voted, "empty" answers a null body, any other name is unknown.
    static ApiHelperTests()
    {
        // Port 0 lets the system pick a free port; the probe stops so the listener can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        Environment.SetEnvironmentVariable("VOTE_API_URL", address);
        Server.Prefixes.Add(address);
        Server.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await Server.GetContextAsync();
                lastRawUrl = context.Request.RawUrl;
                var name = context.Request.QueryString["name"];
                // Names without a reply get an empty 404.
                var body = name == "a b&c" ? "{\"canVote\":false,\"timeRemainingMs\":90061000}" : name == "empty" ? "null" : null;
                context.Response.StatusCode = body is null ? 404 : 200;
                context.Response.Close(Encoding.UTF8.GetBytes(body ?? ""), false);
            }
        });
    }

    [Fact]
    public async Task RefusedVoteComesBackWithItsFields()
    {
        var check = await ApiHelper.CanVoteAsync("a b&c");

        // Unescaped, the ampersand would split the query, leaving name "a b".
        Assert.Equal("/vote/check?name=a%20b%26c", lastRawUrl);
        Assert.False(check.CanVote);
        Assert.Equal(90061000, check.TimeRemainingMs);
        // The reply has no url, so Url stays null.
        Assert.Null(check.Url);
    }

    [Fact]
    public async Task ErrorPaths()
    {
        // The 404 status makes the call throw.
        await Assert.ThrowsAsync<HttpRequestException>(() => ApiHelper.CanVoteAsync("nobody"));
        // A literal JSON null body gives null instead of throwing.
        Assert.Null(await ApiHelper.CanVoteAsync("empty"));
    }
}
