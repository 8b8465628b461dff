/*
 * Opens Unity's social leaderboard screen through the shared GameCenter instance.
 */
using UnityEngine;

public class GameCenter : Singleton<GameCenter>
{
    public void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
