// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Achievement: an achievement as Play
// Games keeps it, in a file of its own under "achievements" in the cloud folder
// (TalreNia.MobileSP.GPlayManager.CloudFolder), so every device on that cloud sees the same one.
// Load reads it (a new achievement has 0 of 1 step); Increment adds steps up to TotalSteps,
// unlocks it when they are all done, writes it back, and tells whether this report unlocked it.
using System;
using System.Globalization;
using System.IO;
using TalreNia.MobileSP;

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id { get; private set; }
        public int CurrentSteps { get; private set; }
        public int TotalSteps { get; private set; }
        public DateTime LastModifiedTime { get; private set; }

        public bool IsUnlocked
        {
            get { return CurrentSteps >= TotalSteps; }
        }

        private Achievement(string id)
        {
            Id = id;
            CurrentSteps = 0;
            TotalSteps = 1;
        }

        public static Achievement Load(string id)
        {
            Achievement achievement = new Achievement(id);
            achievement.Read();
            return achievement;
        }

        public bool Increment(int steps)
        {
            // Another device may have reported since this one was loaded.
            Read();
            bool wasUnlocked = IsUnlocked;
            CurrentSteps = Math.Max(0, Math.Min(TotalSteps, CurrentSteps + steps));
            LastModifiedTime = DateTime.UtcNow;
            Write();

            return !wasUnlocked && IsUnlocked;
        }

        private string FilePath
        {
            get
            {
                string name = Id ?? string.Empty;
                foreach (char c in Path.GetInvalidFileNameChars())
                    name = name.Replace(c, '_');
                return Path.Combine(GPlayManager.CloudFolder, "achievements", name + ".txt");
            }
        }

        private void Read()
        {
            if (!File.Exists(FilePath))
                return;

            foreach (string line in File.ReadAllLines(FilePath))
            {
                int separator = line.IndexOf('=');
                if (separator < 0)
                    continue;

                string key = line.Substring(0, separator);
                string value = line.Substring(separator + 1);
                if (key == "currentSteps")
                    CurrentSteps = int.Parse(value, CultureInfo.InvariantCulture);
                else if (key == "totalSteps")
                    TotalSteps = Math.Max(1, int.Parse(value, CultureInfo.InvariantCulture));
                else if (key == "lastModified")
                    LastModifiedTime = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
        }

        private void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, new[]
            {
                "id=" + Id,
                "currentSteps=" + CurrentSteps.ToString(CultureInfo.InvariantCulture),
                "totalSteps=" + TotalSteps.ToString(CultureInfo.InvariantCulture),
                "lastModified=" + LastModifiedTime.ToString("o", CultureInfo.InvariantCulture)
            });
        }
    }
}
