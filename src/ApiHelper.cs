using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace UmbraLauncher
{
    public static class ApiHelper
    {
        // The game server's vote API; VOTE_API_URL points it elsewhere.
        private static readonly HttpClient Client = new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("VOTE_API_URL") ?? "http://localhost:5080/")
        };

        // Throws when the server answers with a failure status; a JSON null body gives null.
        public static Task<VoteCheckResult> CanVoteAsync(string name)
        {
            return Client.GetFromJsonAsync<VoteCheckResult>("vote/check?name=" + Uri.EscapeDataString(name));
        }
    }
}
