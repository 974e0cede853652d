/*
 * Game modes, in unlocking order. Easy, Normal and Hard index Spawner.difficultyColors, name the
 * stamp and feedback triggers, and match PlayerPrefs "UnlockedMode" 0 to 2. Empty stands for no
 * difficulty, as in Spawner.difficultyDebug.
 */
public enum Difficulty
{
    Easy,
    Normal,
    Hard,
    Empty
}
