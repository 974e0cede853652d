/*
 * Drives a three-lane obstacle stream. A coroutine walks the current pattern's cells from the top
 * row down to zero, spawning pooled items into corridors A, B and C and laying out static water
 * forces, then chooses the next pattern. The entry at _indexBossPattern in bossPatterns.list sets
 * the pattern type, which boss appears after patternBeforeBoss ordinary patterns, that boss's
 * pattern order and the water tint. Monster.OnDie reaches OnBossDied, which advances that entry,
 * queues a bonus pattern and may unlock a mode and end the game. Start must run first; isPlaying
 * gates spawning, and Restart, Stop and Incrementdifficulty are the public controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Source of the per-cell grids (item corridors A, B, C and water force rows A, B, C), indexed
    /// by currentPattern, plus cellCount and the per-cell delay.
    /// </summary>
    public SpawnerPatterns patterns;
    /// <summary>
    /// Ordered entries, each pairing a difficulty, a pattern type, a boss id, a pattern count
    /// before the boss and an optional pattern order; _indexBossPattern walks this list, so its
    /// order sets the boss sequence.
    /// </summary>
    public BossPatterns bossPatterns;
    public ObjectPooler pooler;
    /// <summary>
    /// Indexed by ItemPattern.Type cast to int for barrels, mines, bonuses and chests; slot 3 holds
    /// the moving force, and slots 4 and 5 hold the power-ups picked by ChoosePowerUp.
    /// </summary>
    public GameObject[] obstacles;
    /// <summary>
    /// Static water forces now on screen; ResetSelective and the row 19/9 step keep it matched to
    /// the active pattern, so the same force is not spawned twice.
    /// </summary>
    public List<WaterForceGo> waterForces = new List<WaterForceGo>();
    public GameObject waterForcesPref;
    /// <summary>
    /// Indexed by a boss entry's bossId; the last index counts as the final boss in OnBossDied.
    /// </summary>
    public Monster[] monsters;

    public Monster currentMonster;
    /// <summary>
    /// Shown during the boss warning; Restart and OnBossDied hide it.
    /// </summary>
    public GameObject WarningPanel;

    /// <summary>
    /// Three lane starts: slots 0 and 2 serve the side corridors A and C, and slot 1 serves the
    /// middle corridor B.
    /// </summary>
    public Transform[] spawnPoints;
    /// <summary>
    /// Only its y is used, as the height that items travel down to.
    /// </summary>
    public Transform bottom;

    /// <summary>
    /// x0 and x1 are the two side columns for water forces and y0 the height of the first force
    /// row; the middle column is at x 0, and mirror decides which side corridor A uses.
    /// </summary>
    public float y0;
    public float x0;

    public float y1;
    public float x1;
    public bool isPlaying = false;
    /// <summary>
    /// Row of the current pattern being spawned, counting down from cellCount - 1 to 0.
    /// </summary>
    int _iterator;
    /// <summary>
    /// Ordinary patterns chosen since the last boss warning, compared with patternBeforeBoss.
    /// </summary>
    int _patternPassed;
    /// <summary>
    /// Index into bossPatterns.list of the entry now driving pattern type, boss and water tint.
    /// </summary>
    int _indexBossPattern;
    /// <summary>
    /// Cursor into the current boss entry's patternOrder, used by ChooseBossPattern.
    /// </summary>
    int _currentPatternOrder;
    /// <summary>
    /// Start overwrites it from the first boss entry, and ChooseBoss's test path sets it to 1.
    /// </summary>
    public int patternBeforeBoss = 3;
    /// <summary>
    /// Index into patterns.list of the pattern being spawned.
    /// </summary>
    int currentPattern;
    /// <summary>
    /// Either 0 or 1, rerolled at each pattern end; 1 swaps corridors A and C and the side
    /// water-force columns.
    /// </summary>
    int mirror;
    /// <summary>
    /// Boss id of the last boss killed; -1 until one dies or after a resetting Restart.
    /// </summary>
    int lastKilledBoss;

    public float speedMin;
    /// <summary>
    /// currentSpeed starts at speedMin in Start and in a resetting Restart, and it feeds both each
    /// item's Init and the per-row delay.
    /// </summary>
    public float currentSpeed;
    public float speedRatio = 0.01f;

    /// <summary>
    /// Indexed by Difficulty cast to int, so it needs an entry for every patternType value used by
    /// a boss entry.
    /// </summary>
    public Color[] difficultyColors;

    /// <summary>
    /// _currentDifficulty is the difficulty whose color the water shows once a fade ends;
    /// _bossDifficulty is the chosen mode that Restart and Incrementdifficulty use to find a boss
    /// entry.
    /// </summary>
    Difficulty _currentDifficulty;
    Difficulty _bossDifficulty;

    /// <summary>
    /// _curTime is fade progress from 0 to 1; _timeToSwitchColor is the fade length in seconds.
    /// </summary>
    float _curTime = 0f;
    float _timeToSwitchColor = 1f;

    /// <summary>
    /// Percent chance, checked against a roll of 1 to 100, that a spawned item becomes a power-up.
    /// </summary>
    public float powerUpRateLoot = 50f;


    public SpriteRenderer waterColor;

    /// <summary>
    /// A value from 0 to monsters.Length - 1 makes ChooseBoss use that monster together with
    /// difficultyDebug; any other value keeps the normal sequence.
    /// </summary>
    public int testBoss = -1;
    public Difficulty difficultyDebug = Difficulty.Empty;

    public AudioSource audio;

    /// <summary>
    /// _bossDied makes the next pattern a bonus pattern; _activePowerUp allows at most one power-up
    /// per pass over a pattern.
    /// </summary>
    bool _bossDied = false;
    bool _activePowerUp = false;

    /// <summary>
    /// While true, Update forces Time.timeScale to 8 every frame.
    /// </summary>
    public bool speedx2 =false;

    /// <summary>
    /// Read-only view of lastKilledBoss; -1 means no boss has died since the last reset.
    /// </summary>
    public int LastKilledBoss
    {
        get { return lastKilledBoss; }
    }

    public Difficulty BossDifficulty
    {
        get { return _bossDifficulty; }
    }

    /// <summary>
    /// Puts the row cursor on the top row, sets the speed to its minimum, picks a random mirror,
    /// subscribes to the static boss death event and reads patternBeforeBoss from the first boss
    /// entry before launching the spawn loop. bossPatterns.list must not be empty.
    /// </summary>
    void Start()
    {
        _iterator = patterns.cellCount - 1;
        currentPattern = 0;
        _patternPassed = 0;
        currentSpeed = speedMin;
        // Random.Range with int bounds excludes the upper bound, so mirror is 0 or 1.
        mirror = UnityEngine.Random.Range(0, 2);

        Monster.OnDie += OnBossDied;

        lastKilledBoss = -1;

        _indexBossPattern = 0;
        _currentPatternOrder = 0;
        patternBeforeBoss = bossPatterns.list[_indexBossPattern].patternBeforeBoss;

        StartCoroutine(Spawn());
    }

    /// <summary>
    /// Fades the water tint toward the color of the current boss entry's pattern type. With
    /// _timeToSwitchColor 1 at 60 frames per second, _curTime grows by about 0.0167 a frame and the
    /// swap happens after about one second; if the target changes mid-fade, progress is kept and
    /// the lerp heads to the new color.
    /// </summary>
    void Update()
    {
        if (speedx2)
        {
            Time.timeScale = 8;
        }
        if (_currentDifficulty != bossPatterns.list[_indexBossPattern].patternType)
        {
            _curTime += Time.deltaTime / _timeToSwitchColor;
            waterColor.color = Color.Lerp(difficultyColors[(int)_currentDifficulty], difficultyColors[(int)bossPatterns.list[_indexBossPattern].patternType], _curTime);
            // Once the fade completes, the new difficulty is adopted so the check above stops
            // firing, and progress resets for the next change.
            if (_curTime >= 1f)
            {
                _curTime = 0f;
                _currentDifficulty = bossPatterns.list[_indexBossPattern].patternType;
            }
        }

    }

    /// <summary>
    /// With reset true, clears counters, speed, the row cursor, boss state and all water forces,
    /// and points _indexBossPattern at the first entry of the chosen difficulty; in every case
    /// spawning resumes. First throws if no entry has that difficulty.
    /// </summary>
    public void Restart(bool reset)
    {
        if (reset)
        {
            _bossDied = false;
            _currentPatternOrder = 0;
            _patternPassed = 0;
            currentSpeed = speedMin;
            currentPattern = 0;
            _iterator = patterns.cellCount - 1;
            lastKilledBoss = -1;

            WarningPanel.SetActive(false);
            ResetForces();
            _indexBossPattern = bossPatterns.list.IndexOf(bossPatterns.list.First(b => b.difficulty == _bossDifficulty));
        }

        isPlaying = true;

    }

    /// <summary>
    /// Steps the chosen difficulty one level up for positive i and down otherwise, only within the
    /// unlocked range: Normal needs UnlockedMode above 0 and Hard above 1. Example: Easy with
    /// UnlockedMode 1 and i = 1 becomes Normal, enabling minus and disabling plus, since 1 is not
    /// above 1.
    /// </summary>
    public void Incrementdifficulty(int i)
    {
        if (i > 0)
        {
            if (_bossDifficulty == Difficulty.Easy && GameManager.UnlockedMode > 0)
            {
                _bossDifficulty = Difficulty.Normal;
                GameManager.SetMinusBtn(true);
                GameManager.SetPlusBtn((int)GameManager.UnlockedMode > 1);
            }
            else if (_bossDifficulty == Difficulty.Normal && (int)GameManager.UnlockedMode > 1)
            {
                _bossDifficulty = Difficulty.Hard;
                GameManager.SetMinusBtn(true);
                GameManager.SetPlusBtn(false);
            }
        }
        else
        {
            if (_bossDifficulty == Difficulty.Hard && (int)GameManager.UnlockedMode > 1)
            {
                _bossDifficulty = Difficulty.Normal;
                GameManager.SetMinusBtn(true);
                GameManager.SetPlusBtn(true);
            }
            else if (_bossDifficulty == Difficulty.Normal && GameManager.UnlockedMode > 0)
            {
                _bossDifficulty = Difficulty.Easy;
                GameManager.SetMinusBtn(false);
                GameManager.SetPlusBtn(true);
            }
        }

        // The animators receive the difficulty's enum name as a trigger, even when the level did
        // not change.
        GameManager.Stamps.SetTrigger(_bossDifficulty.ToString());
        foreach (Animator a in GameManager.Feedbacks)
        {
            a.SetTrigger(_bossDifficulty.ToString());
        }

        // Reselects the first boss entry of the new difficulty; First throws if none exists.
        _indexBossPattern = bossPatterns.list.IndexOf(bossPatterns.list.First(b => b.difficulty == _bossDifficulty));
    }

    //Spawn des stacles, on parcours les spawnpoints 
    //et on regarde lesquels de dois instancier
    //IEnumerator permet de suspendre l'execution de la fonction
    //ici on l'utilise avec yield return pour gerer la vitesse de déroulement
    public IEnumerator Spawn()
    {
        // Each pass spawns one row while playing, then waits the per-cell delay; the yield null at
        // the end adds one more frame, and when not playing the loop only idles a frame at a time.
        while (true)
        {
            if (isPlaying)
            {
                // Score advances by one AddScore call per spawned row.
                GameManager.AddScore();
                // At rows 19 and 9, forces are laid out for the ten rows from that index down:
                // start 19 covers rows 19 to 10, start 9 covers rows 9 to 0. Both halves map to
                // heights y0 to y0 + 9, so each half replaces the previous layout.
                if (_iterator == 19 || _iterator == 9)
                {
                    int start;
                    int end;
                    if (_iterator == 9)
                    {
                        start = 9;
                        end = -1;
                    }
                    else
                    {
                        start = 19;
                        end = 9;
                    }

                    // Removes forces that the new half does not keep before the loop adds the
                    // missing ones.
                    ResetSelective();

                    if (patterns.list[currentPattern].enableForce)
                    {
                        // Walks down from start to end + 1, the same order in which rows are
                        // spawned.
                        for (int i = start; i > end; i--)
                        {
                            if (patterns.list[currentPattern].waterForcesA[i].type != WaterForce.Type.None)
                            {
                                Vector3 pos = Vector3.zero;
                                if (mirror == 0)
                                {
                                    // Row start lands at y0 and row start - 9 at y0 + 9; mirror 1
                                    // moves corridor A forces to the x1 column.
                                    pos = new Vector3(x0, y0 + (start - i), 0f);
                                }
                                else
                                {
                                    pos = new Vector3(x1, y0 + (start - i), 0f);
                                }

                                // A force is added only if none of the same type already sits at
                                // this position (Unity's Vector3 == allows a tiny tolerance), so
                                // forces shared by consecutive halves stay in place.
                                if (waterForces.Find(w => w.transform.position == pos && w.type == patterns.list[currentPattern].waterForcesA[i].type) == null)
                                {
                                    // The pooled object is appended, then initialised with the
                                    // cell's type through the last list slot.
                                    waterForces.Add(pooler.GetObject<WaterForceStatic>(waterForcesPref, pos));
                                    waterForces[waterForces.Count - 1].Init(patterns.list[currentPattern].waterForcesA[i].type);
                                }

                            }

                            if (patterns.list[currentPattern].waterForcesB[i].type != WaterForce.Type.None)
                            {
                                // Corridor B forces always sit in the middle column at x 0.
                                Vector3 pos = new Vector3(0f, y0 + (start - i), 0f);

                                if (waterForces.Find(w => w.transform.position == pos && w.type == patterns.list[currentPattern].waterForcesB[i].type) == null)
                                {
                                    waterForces.Add(pooler.GetObject<WaterForceStatic>(waterForcesPref, pos));
                                    waterForces[waterForces.Count - 1].Init(patterns.list[currentPattern].waterForcesB[i].type);
                                }
                            }

                            // Corridor C takes the side opposite corridor A.
                            if (patterns.list[currentPattern].waterForcesC[i].type != WaterForce.Type.None)
                            {
                                Vector3 pos = Vector3.zero;
                                if (mirror == 0)
                                {
                                    pos = new Vector3(x1, y0 + (start - i), 0f);
                                }
                                else
                                {
                                    pos = new Vector3(x0, y0 + (start - i), 0f);
                                }

                                if (waterForces.Find(w => w.transform.position == pos && w.type == patterns.list[currentPattern].waterForcesC[i].type) == null)
                                {
                                    waterForces.Add(pooler.GetObject<WaterForceStatic>(waterForcesPref, pos));
                                    waterForces[waterForces.Count - 1].Init(patterns.list[currentPattern].waterForcesC[i].type);
                                }
                            }
                        }
                    }



                }

                // Corridor A spawns at spawnPoints[0] normally and at spawnPoints[2] when
                // mirrored.
                if (patterns.list[currentPattern].corridorA[_iterator].item != ItemPattern.Type.None)
                {
                    Obstacle go = null;
                    if (mirror == 0)
                    {
                        // A power-up replaces the cell's item only if the roll succeeds, none has
                        // appeared in this pass and the cell is not a chest.
                        int powerup = ChoosePowerUp();
                        if (powerup == -1 || _activePowerUp || patterns.list[currentPattern].corridorA[_iterator].item == ItemPattern.Type.Chest)
                        {
                            // Item enum values double as prefab indices, except the two moving
                            // forces, which share prefab 3 and get their direction from Init.
                            switch (patterns.list[currentPattern].corridorA[_iterator].item)
                            {
                                case ItemPattern.Type.Barrel:
                                    go = pooler.GetObject<Barrel>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[0].position);
                                    break;
                                case ItemPattern.Type.Mine:
                                    go = pooler.GetObject<Mine>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[0].position);
                                    break;
                                case ItemPattern.Type.Bonus:
                                    go = pooler.GetObject<Bonus>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[0].position);
                                    break;
                                case ItemPattern.Type.ForceUP:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[0].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Up, true);
                                    break;
                                case ItemPattern.Type.ForceDown:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[0].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Down, true);
                                    break;
                                case ItemPattern.Type.Chest:
                                    go = pooler.GetObject<Chest>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[0].position);
                                    break;
                            }
                        }
                        else
                        {
                            // Blocks further power-ups until the pattern ends.
                            _activePowerUp = true;
                            // Index 4 is the magnet prefab; the only other roll, 5, gives the
                            // invincibility one.
                            if (powerup == 4)
                            {
                                go = pooler.GetObject<Magnet>(obstacles[powerup], spawnPoints[0].position);
                            }
                            else
                            {
                                go = pooler.GetObject<Invicible>(obstacles[powerup], spawnPoints[0].position);
                            }
                        }
                        if (go != null)
                        {
                            // Sends the item from its spawn point straight down to the bottom's
                            // height at the current speed.
                            go.Init(spawnPoints[0].position,
                                        new Vector2(spawnPoints[0].position.x, bottom.position.y), currentSpeed);
                        }
                        else
                        {
                            // Reached when the cell holds a type the switch does not handle, so
                            // nothing was spawned.
                            Debug.Log(patterns.list[currentPattern].corridorA[_iterator].item);
                        }

                    }
                    else
                    {
                        // Mirrored case: corridor A items start and travel from spawnPoints[2].
                        int powerup = ChoosePowerUp();
                        if (powerup == -1 || _activePowerUp || patterns.list[currentPattern].corridorA[_iterator].item == ItemPattern.Type.Chest)
                        {
                            switch (patterns.list[currentPattern].corridorA[_iterator].item)
                            {
                                case ItemPattern.Type.Barrel:
                                    go = pooler.GetObject<Barrel>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[2].position);
                                    break;
                                case ItemPattern.Type.Mine:
                                    go = pooler.GetObject<Mine>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[2].position);
                                    break;
                                case ItemPattern.Type.Bonus:
                                    go = pooler.GetObject<Bonus>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[2].position);
                                    break;
                                case ItemPattern.Type.ForceUP:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[0].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Up, true);
                                    break;
                                case ItemPattern.Type.ForceDown:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[0].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Down, true);
                                    break;
                                case ItemPattern.Type.Chest:
                                    go = pooler.GetObject<Chest>(obstacles[(int)patterns.list[currentPattern].corridorA[_iterator].item], spawnPoints[2].position);
                                    break;
                            }
                        }
                        else
                        {
                            _activePowerUp = true;
                            if (powerup == 4)
                            {
                                go = pooler.GetObject<Magnet>(obstacles[powerup], spawnPoints[2].position);
                            }
                            else
                            {
                                go = pooler.GetObject<Invicible>(obstacles[powerup], spawnPoints[2].position);
                            }
                        }
                        if (go != null)
                        {
                            go.Init(spawnPoints[2].position,
                                        new Vector2(spawnPoints[2].position.x, bottom.position.y), currentSpeed);
                        }
                        else
                        {
                            Debug.Log(patterns.list[currentPattern].corridorA[_iterator].item);
                        }
                    }
                }

                // Corridor B is the middle lane at spawnPoints[1], and mirror does not affect it.
                if (patterns.list[currentPattern].corridorB[_iterator].item != ItemPattern.Type.None)
                {
                    Obstacle go = null;
                    int powerup = ChoosePowerUp();
                    if (powerup == -1 || _activePowerUp || patterns.list[currentPattern].corridorB[_iterator].item == ItemPattern.Type.Chest)
                    {
                        switch (patterns.list[currentPattern].corridorB[_iterator].item)
                        {
                            case ItemPattern.Type.Barrel:
                                go = pooler.GetObject<Barrel>(obstacles[(int)patterns.list[currentPattern].corridorB[_iterator].item], spawnPoints[1].position);
                                break;
                            case ItemPattern.Type.Mine:
                                go = pooler.GetObject<Mine>(obstacles[(int)patterns.list[currentPattern].corridorB[_iterator].item], spawnPoints[1].position);
                                break;
                            case ItemPattern.Type.Bonus:
                                go = pooler.GetObject<Bonus>(obstacles[(int)patterns.list[currentPattern].corridorB[_iterator].item], spawnPoints[1].position);
                                break;
                            case ItemPattern.Type.ForceUP:
                                go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[1].position);
                                go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Up, true);
                                break;
                            case ItemPattern.Type.ForceDown:
                                go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[1].position);
                                go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Down, true);
                                break;
                            case ItemPattern.Type.Chest:
                                go = pooler.GetObject<Chest>(obstacles[(int)patterns.list[currentPattern].corridorB[_iterator].item], spawnPoints[1].position);
                                break;
                        }
                    }
                    else
                    {
                        _activePowerUp = true;
                        if (powerup == 4)
                        {
                            go = pooler.GetObject<Magnet>(obstacles[powerup], spawnPoints[0].position);
                        }
                        else
                        {
                            go = pooler.GetObject<Invicible>(obstacles[powerup], spawnPoints[0].position);
                        }
                    }
                    if (go != null)
                    {
                        go.Init(spawnPoints[1].position,
                                      new Vector2(spawnPoints[1].position.x, bottom.position.y), currentSpeed);
                    }
                    else
                    {
                        Debug.Log(patterns.list[currentPattern].corridorB[_iterator].item);
                    }
                }

                // Corridor C is the reverse of corridor A: spawnPoints[2] normally, spawnPoints[0]
                // when mirrored.
                if (patterns.list[currentPattern].corridorC[_iterator].item != ItemPattern.Type.None)
                {
                    Obstacle go = null;
                    if (mirror == 0)
                    {
                        int powerup = ChoosePowerUp();
                        if (powerup == -1 || _activePowerUp || patterns.list[currentPattern].corridorC[_iterator].item == ItemPattern.Type.Chest)
                        {
                            switch (patterns.list[currentPattern].corridorC[_iterator].item)
                            {
                                case ItemPattern.Type.Barrel:
                                    go = pooler.GetObject<Barrel>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[2].position);
                                    break;
                                case ItemPattern.Type.Mine:
                                    go = pooler.GetObject<Mine>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[2].position);
                                    break;
                                case ItemPattern.Type.Bonus:
                                    go = pooler.GetObject<Bonus>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[2].position);
                                    break;
                                case ItemPattern.Type.ForceUP:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[2].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Up, true);
                                    break;
                                case ItemPattern.Type.ForceDown:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[2].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Down, true);
                                    break;
                                case ItemPattern.Type.Chest:
                                    go = pooler.GetObject<Chest>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[2].position);
                                    break;
                            }
                        }
                        else
                        {
                            _activePowerUp = true;
                            if (powerup == 4)
                            {
                                go = pooler.GetObject<Magnet>(obstacles[powerup], spawnPoints[2].position);
                            }
                            else
                            {
                                go = pooler.GetObject<Invicible>(obstacles[powerup], spawnPoints[2].position);
                            }
                        }
                        if (go != null)
                        {
                            go.Init(spawnPoints[2].position,
                            new Vector2(spawnPoints[2].position.x, bottom.position.y), currentSpeed);
                        }
                        else
                        {
                            Debug.Log(patterns.list[currentPattern].corridorB[_iterator].item);
                        }
                    }
                    else
                    {
                        int powerup = ChoosePowerUp();
                        if (powerup == -1 || _activePowerUp || patterns.list[currentPattern].corridorC[_iterator].item == ItemPattern.Type.Chest)
                        {
                            switch (patterns.list[currentPattern].corridorC[_iterator].item)
                            {
                                case ItemPattern.Type.Barrel:
                                    go = pooler.GetObject<Barrel>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[0].position);
                                    break;
                                case ItemPattern.Type.Mine:
                                    go = pooler.GetObject<Mine>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[0].position);
                                    break;
                                case ItemPattern.Type.Bonus:
                                    go = pooler.GetObject<Bonus>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[0].position);
                                    break;
                                case ItemPattern.Type.ForceUP:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[0].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Up, true);
                                    break;
                                case ItemPattern.Type.ForceDown:
                                    go = pooler.GetObject<MovingForce>(obstacles[3], spawnPoints[0].position);
                                    go.GetComponent<WaterForceGo>().Init(WaterForce.Type.Down, true);
                                    break;
                                case ItemPattern.Type.Chest:
                                    go = pooler.GetObject<Chest>(obstacles[(int)patterns.list[currentPattern].corridorC[_iterator].item], spawnPoints[0].position);
                                    break;
                            }
                        }
                        else
                        {
                            _activePowerUp = true;
                            if (powerup == 4)
                            {
                                go = pooler.GetObject<Magnet>(obstacles[powerup], spawnPoints[0].position);
                            }
                            else
                            {
                                go = pooler.GetObject<Invicible>(obstacles[powerup], spawnPoints[0].position);
                            }
                        }
                        if (go != null)
                        {
                            go.Init(spawnPoints[0].position,
                            new Vector2(spawnPoints[0].position.x, bottom.position.y), currentSpeed);
                        }
                        else
                        {
                            Debug.Log(patterns.list[currentPattern].corridorB[_iterator].item);
                        }
                    }
                }



                // Rows count down; row 0 ends the pattern and triggers the choice of the next one.
                if (_iterator > 0)
                {
                    _iterator--;
                }
                else
                {
                    // A new pattern pass allows power-ups again and rerolls which side each side
                    // corridor uses.
                    _activePowerUp = false;


                    mirror = UnityEngine.Random.Range(0, 2);

                    // With no boss on screen, an ordinary, bonus or boss pattern is chosen; a live
                    // boss keeps feeding its own pattern order instead.
                    if (currentMonster == null || !currentMonster.gameObject.activeInHierarchy)
                    {

                        // A boss just died, so one bonus pattern of the current entry's type plays
                        // before counting resumes.
                        if (_bossDied)
                        {
                            _bossDied = false;

                            currentPattern = patterns.list.IndexOf(patterns.GetBonusPattern(bossPatterns.list[_indexBossPattern].patternType));
                        }
                        else
                        {
                            // With patternBeforeBoss 3, the counter reaches 3 on the third
                            // ordinary pick, so the boss sequence runs at the next pattern end: a
                            // 2.5 s pause, then the warning and sound, 2.5 s more, the boss spawn,
                            // 1 s, and its first pattern, about six seconds in all.
                            if (_patternPassed == patternBeforeBoss)
                            {
                                _patternPassed = 0;

                                yield return new WaitForSeconds(2.5f);

                                WarningPanel.SetActive(true);

                                audio.PlayOneShot(SoundManager.instance.GetFX(SoundManager.FXSound.DangerZone));

                                yield return new WaitForSeconds(2.5f);

                                ChooseBoss();

                                yield return new WaitForSeconds(1f);

                                ChooseBossPattern();
                            }
                            else
                            {
                                _patternPassed++;

                                // Picks a pattern of the current entry's type through GetPattern
                                // and stores its index.
                                currentPattern = patterns.list.IndexOf(patterns.GetPattern(
                                    bossPatterns.list[_indexBossPattern].patternType,
                                    -1));

                            }
                        }
                        Debug.Log("----NEW PATTERN---- " + patterns.list[currentPattern].Name);
                    }
                    else
                    {
                        ChooseBossPattern();
                    }

                    // Restarts from the top row of the new pattern, and ResetSelective prunes
                    // forces against the rows chosen by that cursor.
                    _iterator = patterns.cellCount - 1;
                    ResetSelective();
                }


                // The row delay comes from GetTimePerCell for currentSpeed, the same speed the
                // items receive in Init.
                yield return new WaitForSeconds(patterns.GetTimePerCell(currentSpeed));
            }

            // Without this yield, a paused spawner would loop forever within a single frame.
            yield return null;
        }
    }

    /// <summary>
    /// Takes the pattern that the entry's patternOrder holds at _currentPatternOrder, or a pattern
    /// of the entry's type when the order is empty. It then advances the cursor cyclically, so with
    /// 3 entries it goes 0, 1, 2, 0; with randomOrder set, the next cursor is instead random in 0
    /// to Count - 1.
    /// </summary>
    public void ChooseBossPattern()
    {
        SpawnerPattern p = bossPatterns.list[_indexBossPattern].patternOrder.Count > 0 ? patterns.list[bossPatterns.list[_indexBossPattern].patternOrder[_currentPatternOrder]] : null;

        if (p != null)
        {
            currentPattern = patterns.list.IndexOf(p);
        }
        else
        {
            currentPattern = patterns.list.IndexOf(patterns.GetPattern(
                    bossPatterns.list[_indexBossPattern].patternType,
                    -1));
        }

        // With an empty order, Count - 1 is -1, so the cursor stays at 0.
        if (_currentPatternOrder < bossPatterns.list[_indexBossPattern].patternOrder.Count - 1)
        {
            _currentPatternOrder++;
        }
        else
        {
            _currentPatternOrder = 0;
        }

        if (bossPatterns.list[_indexBossPattern].randomOrder && bossPatterns.list[_indexBossPattern].patternOrder.Count > 0)
        {
            _currentPatternOrder = UnityEngine.Random.Range(0, bossPatterns.list[_indexBossPattern].patternOrder.Count);
        }
    }

    /// <summary>
    /// Hides every active force and drops all of them from the list, inactive ones included, so the
    /// next layout starts empty.
    /// </summary>
    public void ResetForces()
    {
        for (int j = 0; j < waterForces.Count; j++)
        {
            if (waterForces[j].gameObject.activeInHierarchy)
                waterForces[j].Hide();
        }

        waterForces.Clear();
    }

    /// <summary>
    /// Keeps only the forces that the current pattern places in the half chosen by _iterator: row 9
    /// selects rows 9 to 0, and any other row selects rows 19 to 10. It builds parallel lists of
    /// expected positions and types with the same column and height rules as Spawn, then walks
    /// waterForces.
    /// </summary>
    public void ResetSelective()
    {
        int start;
        int end;
        if (_iterator == 9)
        {
            start = 9;
            end = -1;
        }
        else
        {
            start = 19;
            end = 9;
        }

        List<Vector3> pos = new List<Vector3>();
        List<WaterForce.Type> wt = new List<WaterForce.Type>();

        if (patterns.list[currentPattern].enableForce)
        {
            for (int i = start; i > end; i--)
            {
                if (patterns.list[currentPattern].waterForcesA[i].type != WaterForce.Type.None)
                {
                    Vector3 p = Vector3.zero;
                    if (mirror == 0)
                    {
                        p = new Vector3(x0, y0 + (start - i), 0f);
                    }
                    else
                    {
                        p = new Vector3(x1, y0 + (start - i), 0f);
                    }

                    pos.Add(p);
                    wt.Add(patterns.list[currentPattern].waterForcesA[i].type);
                }

                if (patterns.list[currentPattern].waterForcesB[i].type != WaterForce.Type.None)
                {
                    pos.Add(new Vector3(0f, y0 + (start - i), 0f));
                    wt.Add(patterns.list[currentPattern].waterForcesB[i].type);
                }

                if (patterns.list[currentPattern].waterForcesC[i].type != WaterForce.Type.None)
                {
                    Vector3 p = Vector3.zero;
                    if (mirror == 0)
                    {
                        p = new Vector3(x1, y0 + (start - i), 0f);
                    }
                    else
                    {
                        p = new Vector3(x0, y0 + (start - i), 0f);
                    }

                    pos.Add(p);
                    wt.Add(patterns.list[currentPattern].waterForcesC[i].type);
                }
            }
        }

        for (int j = 0; j < waterForces.Count; j++)
        {
            // A force at an unexpected position is hidden and dropped only while active; inactive
            // ones stay in the list.
            if (!pos.Contains(waterForces[j].transform.position))
            {
                if (waterForces[j].gameObject.activeInHierarchy)
                {
                    waterForces[j].Hide();
                    // Stepping j back after RemoveAt keeps the loop on the element that moved into
                    // slot j.
                    waterForces.RemoveAt(j);
                    j--;
                }
            }
            else
            {
                // At an expected position, the force's type must match the type recorded for that
                // position; otherwise it is dropped, and Spawn adds the right one at the next row
                // 19/9 step.
                Vector3 p = pos.Find(ps => ps == waterForces[j].transform.position);
                if (waterForces[j].type != wt[pos.IndexOf(p)])
                {
                    waterForces[j].Hide();
                    waterForces.RemoveAt(j);
                    j--;
                }
            }

        }
    }

    /// <summary>
    /// Normally activates the monster named by the current entry's bossId and hands it that entry.
    /// A testBoss in range overrides both: it uses the entry matching difficultyDebug and testBoss,
    /// and sets patternBeforeBoss to 1, so later bosses come after a single ordinary pick.
    /// </summary>
    public void ChooseBoss()
    {
        if (testBoss >= 0 && testBoss < monsters.Length)
        {
            currentMonster = monsters[testBoss];
            _indexBossPattern = bossPatterns.list.IndexOf(
                bossPatterns.list.Find(p => p.difficulty == difficultyDebug && p.bossId == testBoss));
            patternBeforeBoss = 1;
        }
        else
            currentMonster = monsters[bossPatterns.list[_indexBossPattern].bossId];



        currentMonster.gameObject.SetActive(true);
        currentMonster.Init(bossPatterns.list[_indexBossPattern]);
    }

    /// <summary>
    /// Handler for the static Monster.OnDie event subscribed in Start. Records the boss id and its
    /// difficulty, moves to the next boss entry, flags a bonus pattern and raises OnBeatBoss.
    /// </summary>
    void OnBossDied()
    {
        Debug.Log("On BOSS DIE");
        WarningPanel.SetActive(false);

        lastKilledBoss = bossPatterns.list[_indexBossPattern].bossId;
        _bossDifficulty = bossPatterns.list[_indexBossPattern].difficulty;

        // Non-Hard entries always step to the next entry, so each difficulty's bosses must be
        // listed in sequence. Hard entries step until the list end, then wrap to the first Hard
        // entry, so Hard bosses cycle: with entries Easy, Normal, Hard, Hard, beating the entry at
        // index 3 returns to index 2.
        if (bossPatterns.list[_indexBossPattern].difficulty != Difficulty.Hard)
            _indexBossPattern++;
        else if (_indexBossPattern < bossPatterns.list.Count - 1)
        {
            _indexBossPattern++;
        }
        else
        {
            _indexBossPattern = bossPatterns.list.IndexOf(bossPatterns.list.First(p => p.difficulty == Difficulty.Hard));
        }

        _bossDied = true;

        if (OnBeatBoss != null)
            OnBeatBoss();


        // Killing the monster at the last index finishes the mode. The stored UnlockedMode rises
        // from 0 to 1 or from 1 to 2, other values stay, OnModeFinished fires only on such a rise,
        // and spawning stops while the dog ends the game.
        if (lastKilledBoss == monsters.Length - 1)
        {
            if (PlayerPrefs.GetInt("UnlockedMode") == 0)
            {
                PlayerPrefs.SetInt("UnlockedMode", 1);
                PlayerPrefs.Save();
                if (OnModeFinished != null)
                    OnModeFinished();

            }
            else if (PlayerPrefs.GetInt("UnlockedMode") == 1)
            {
                PlayerPrefs.SetInt("UnlockedMode", 2);
                PlayerPrefs.Save();
                if (OnModeFinished != null)
                    OnModeFinished();
            }

            isPlaying = false;
            Dog.instance.EndGame();
        }
    }

    /// <summary>
    /// Halts row spawning at the coroutine's next check and clears all water forces; Restart
    /// resumes.
    /// </summary>
    public void Stop()
    {
        isPlaying = false;
        ResetForces();
    }

    /// <summary>
    /// Rolls 1 to 100 inclusive. A roll at or below powerUpRateLoot returns prefab index 4 or 5
    /// with equal chance, and any other roll returns -1; with the default 50, rolls 1 to 50 give a
    /// power-up.
    /// </summary>
    int ChoosePowerUp()
    {
        int roll = UnityEngine.Random.Range(1, 101);
        if (roll <= powerUpRateLoot)
        {
            return UnityEngine.Random.Range(4, 6);
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// OnBeatBoss is raised after each boss death, before any mode-finish handling; OnModeFinished
    /// is raised when beating the last boss unlocks a new mode.
    /// </summary>
    public Action OnBeatBoss;
    public Action OnModeFinished;
}
