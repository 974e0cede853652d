// Stand-in for the maker's TalreNia.MobileSP mobile services package (Google Play Games sign-in
// and cloud save): a scene object that signs the player in at Start and raises OnAuthenticate.
// The cloud is the folder CloudFolder names (by default "cloud" under
// Application.persistentDataPath); two devices given the same folder share one cloud. The saved
// game is the file SavedGameFile in it. Cloud calls do nothing before sign-in.
using System;
using System.IO;
using UnityEngine;

namespace TalreNia.MobileSP
{
    public class GPlayManager : MonoBehaviour
    {
        public const string SavedGameFile = "savedgame.bin";

        private static string _cloudFolder;

        public static event Action OnAuthenticate;

        /// <summary>
        /// The cloud's folder; null or empty means "cloud" under Application.persistentDataPath.
        /// </summary>
        public static string CloudFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_cloudFolder))
                    return Path.Combine(Application.persistentDataPath, "cloud");
                return _cloudFolder;
            }
            set { _cloudFolder = value; }
        }

        // The signed-in manager; null (or destroyed) while nobody is signed in.
        private static GPlayManager _signedIn;

        internal static bool IsAuthenticated
        {
            get { return _signedIn != null; }
        }

        private void Start()
        {
            Directory.CreateDirectory(CloudFolder);
            _signedIn = this;
            Debug.Log("Signed in to " + CloudFolder);

            if (OnAuthenticate != null)
                OnAuthenticate();
        }

        public static void RestoreOrCreate()
        {
            if (!IsAuthenticated)
            {
                Debug.Log("Cloud restore skipped: not signed in");
                return;
            }

            string path = Path.Combine(CloudFolder, SavedGameFile);
            if (File.Exists(path))
                SaveManager.RestoreData(File.ReadAllBytes(path));
            else
                Save();
        }

        public static void OpenAndSaveToCloud()
        {
            if (!IsAuthenticated)
            {
                Debug.Log("Cloud save skipped: not signed in");
                return;
            }

            Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(CloudFolder);
            string path = Path.Combine(CloudFolder, SavedGameFile);
            string temp = path + ".tmp";
            File.WriteAllBytes(temp, SaveManager.GetData());
            File.Move(temp, path, true);

            if (SaveManager.OnSaved != null)
                SaveManager.OnSaved();
        }
    }
}
