// The start: loads the scene, runs the player loop, turns each typed command into the button, tap,
// swipe or key a person would give, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class Player
{
    public readonly Scene scene;

    public Player(Scene scene)
    {
        this.scene = scene;
    }

    public static void Main(string[] args)
    {
        Host.SetDataFolder(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dog-game"));
        var player = new Player(Scene.Load());
        Console.WriteLine(player.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(player.Do(line));
        }
        player.Quit();
    }

    /// <summary>What the engine does when the application quits: writes PlayerPrefs to disk.</summary>
    public void Quit() => PlayerPrefs.Save();

    /// <summary>Gives one command, lets a frame run (or the seconds of a wait), and tells what the screen shows.</summary>
    public string Do(string line)
    {
        GameManager gm = scene.gameManager;
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = string.Join(" ", words);
        switch (command)
        {
            case "start": gm.StartGame(true); break;
            case "tap": scene.dog.Forward(); break;
            case "left": scene.dog.Dash(-1); break;
            case "right": scene.dog.Dash(1); break;
            case "center": scene.dog.Dash(0); break;
            case "pause": scene.pauseMenu.Pause(); break;
            case "play": scene.pauseMenu.Play(); break;
            case "continue gold": gm.Continue(true); break;
            case "continue video": gm.Continue(false); break;
            case "shop": gm.ShowShop(); break;
            case "swipe left": Swipe(-1); break;
            case "swipe right": Swipe(1); break;
            case "select": gm.SelectDog(); break;
            case "buy": gm.BuyDog(); break;
            case "newdog": gm.ShowNewDog(); break;
            case "box":
                if (scene.randomDog.button.interactable)
                    scene.randomDog.GetRandomDog();
                break;
            case "box select": scene.randomDog.SelectDog(); break;
            case "box play":
                scene.randomDog.anim.SetTrigger("Close");
                scene.randomDog.StartGame();
                break;
            case "box close": scene.randomDog.Close(); break;
            case "chest": scene.tapChest.PopGold(); break;
            case "video": gm.ShowRewardedVideo(); break;
            case "gift close": scene.giftDisplayer.anim.SetTrigger("Close"); break;
            case "mute": gm.MuteMusic(); break;
            case "plus":
                if (gm.plusBtn.interactable)
                    scene.spawner.Incrementdifficulty(1);
                break;
            case "minus":
                if (gm.minusBtn.interactable)
                    scene.spawner.Incrementdifficulty(-1);
                break;
            case "share": gm.OnSharingClick(); break;
            case "shareloot": gm.OnShareLoot(); break;
            case "rate":
                gm.SetRateUs();
                gm.rateUsPanel.SetActive(false);
                break;
            case "later":
                gm.RateLater();
                gm.rateUsPanel.SetActive(false);
                break;
            case "home": gm.ShowHome(); break;
            case "back": Input.Press(KeyCode.Escape); break;
            case "away":
                foreach (GameObject g in Host.Objects.Where(g => g.activeInHierarchy))
                    g.SendMessage("OnApplicationFocus", false);
                break;
            default:
                if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    Host.Step(seconds);
                    return Screen();
                }
                if (words.Length == 2 && words[0] == "language" && Enum.TryParse(words[1], true, out SystemLanguage language))
                {
                    PlayerPrefs.SetInt("Language", (int)language);
                    TranslationManager.SetLanguage(language);
                    break;
                }
                return "unknown command: " + command;
        }
        Host.Frame();
        return Screen();
    }

    /// <summary>Drags the gallery by one item and lets it snap.</summary>
    private void Swipe(int direction)
    {
        var scroll = scene.scrollSnap.GetComponent<UnityEngine.UI.ScrollRect>();
        var data = new PointerEventData();
        scene.scrollSnap.OnBeginDrag(data);
        scroll.content.localPosition += new Vector3(direction * scroll.content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 0, 0);
        scene.scrollSnap.OnDrag(data);
        Host.Frame();
        scene.scrollSnap.OnEndDrag(data);
        Host.Step(0.5f);
    }

    public string Screen()
    {
        GameManager gm = scene.gameManager;
        var panels = new List<string>();
        void Shown(GameObject panel, string name)
        {
            if (panel.activeInHierarchy)
                panels.Add(name);
        }
        Shown(gm.startPanel, "home " + scene.labelPlay.text);
        Shown(gm.scorePanel, "score");
        Shown(gm.endPanel, "game over");
        Shown(gm.sharePanel, "share");
        Shown(gm.newDogBtn.gameObject, "new dog button");
        Shown(gm.viewAdsBtn.gameObject, "view ads button");
        Shown(gm.continuePanel, "continue " + scene.continueGame.timerText.text);
        Shown(gm.chestPanel, "chest " + scene.tapChest.tapCounter.text + " " + scene.tapChest.totalGold.text);
        Shown(gm.rateUsPanel, "rate us");
        Shown(gm.shopPanel, "gallery [" + scene.scrollSnap.infoSelected.text + (scene.selectOrBuy.buyBtn.activeSelf ? ", buy" : "") + "]");
        Shown(gm.outroPanel, "outro");
        Shown(scene.pauseMenu.background, "pause " + (scene.pauseMenu.timerTxt.gameObject.activeSelf ? scene.pauseMenu.timerTxt.text : ""));
        Shown(scene.spawner.WarningPanel, "warning");
        if (gm.newDogPanel.GetComponent<Animator>().state == "Show")
            panels.Add("random box [" + scene.randomDog.dogName.text + "]");
        if (scene.giftDisplayer.anim.state == "Show")
            panels.Add("gift " + scene.giftDisplayer.goldCount.text);
        Dog dog = scene.dog;
        string state = dog.isDead ? "dead" : dog.stunted ? "stunned" : dog.invincible ? "invincible" : dog.hited ? "hit" : dog.aiming ? "magnet" : "swimming";
        Monster boss = scene.spawner.currentMonster;
        string bossText = boss != null && boss.gameObject.activeInHierarchy ? boss.name + " health " + boss.currentHealth : "none";
        AudioSource music = scene.sound.audioGroups[0];
        scene.sound.mixer.GetFloat("MasterVolume", out float master);
        return string.Format(CultureInfo.InvariantCulture,
            "[{0}] score {1} | {2} | diamonds {3} | dog lane {4} height {5:F1} lives {6} {7} | boss {8} | music {9}{10}",
            string.Join(", ", panels), gm.scoreText.text, gm.bestScoreText.text, gm.points.text, Lane(dog.transform.position), dog.transform.position.y,
            dog.LifeCount, state, bossText, music.isPlaying && music.clip != null ? music.clip.name : "none", master < -1 ? " (muted)" : "")
            + "\nin play: " + InPlay();
    }

    private static string Lane(Vector3 position) => position.x < -Scene.LaneWidth / 2 ? "A" : position.x > Scene.LaneWidth / 2 ? "C" : "B";

    /// <summary>What the camera shows in the lanes, top first: the world's drawn objects but the dog and the water.</summary>
    private string InPlay()
    {
        Camera camera = Camera.main;
        bool World(Transform t) => t == null || !(t is RectTransform) && World(t.parent);
        var seen = Host.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Renderer>() is Renderer r && r.enabled && r != scene.spawner.waterColor
                && g.transform.parent != scene.dog.transform && World(g.transform))
            .Select(g => (name: g.name, at: g.transform.position))
            .Where(o => camera.WorldToViewportPoint(o.at) is Vector3 v && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1)
            .OrderByDescending(o => o.at.y)
            .Select(o => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:F1}", o.name, Lane(o.at), o.at.y)).ToList();
        return seen.Count > 0 ? string.Join(", ", seen) : "none";
    }
}
