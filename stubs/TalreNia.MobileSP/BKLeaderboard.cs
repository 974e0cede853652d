// Stand-in for the maker's TalreNia.MobileSP mobile services package (Google Play Games
// leaderboard): ReportScore appends each reported score, one a line, to the file LeaderboardFile
// in GPlayManager.CloudFolder. Nothing is reported before sign-in.
using System.Globalization;
using System.IO;
using UnityEngine;

namespace TalreNia.MobileSP
{
    public static class BKLeaderboard
    {
        public const string LeaderboardFile = "leaderboard.txt";

        public static void ReportScore(int score)
        {
            if (!GPlayManager.IsAuthenticated)
            {
                Debug.Log("Score not reported: not signed in");
                return;
            }

            Directory.CreateDirectory(GPlayManager.CloudFolder);
            File.AppendAllText(Path.Combine(GPlayManager.CloudFolder, LeaderboardFile),
                score.ToString(CultureInfo.InvariantCulture) + "\n");
        }
    }
}
