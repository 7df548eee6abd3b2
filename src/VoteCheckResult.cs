/*
 * Holds one vote check answer as read from the API's JSON.
 */
namespace UmbraLauncher
{
    public class VoteCheckResult
    {
        public bool CanVote { get; set; }
        public long TimeRemainingMs { get; set; }
        public string Url { get; set; }
    }
}
