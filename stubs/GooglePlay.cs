// A plain stand-in for the games sign-in and leaderboard service, which can't be had here: only the
// members the game calls. Signing in succeeds at once; boards live in memory and print on the console.
using System;
using System.Collections.Generic;

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : new()
    {
        public static readonly T Instance = new T();
    }
}

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayConnection
{
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    public void Connect()
    {
        state = GPConnectionState.STATE_CONNECTED;
        Console.WriteLine("games service: signed in");
    }
}

public class GooglePlayManager
{
    readonly Dictionary<string, long> best = new Dictionary<string, long>();

    public void SubmitScoreById(string leaderboardId, long score, string tag)
    {
        Console.WriteLine("games service: score " + score + " sent to " + leaderboardId);
        if (!best.TryGetValue(leaderboardId, out var old) || score > old)
            best[leaderboardId] = score;
    }

    public void ShowLeaderBoardsUI()
    {
        foreach (var board in best)
            Console.WriteLine("leaderboard " + board.Key + ": best " + board.Value);
    }
}
