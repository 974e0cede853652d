/*
 * Exercises game code that runs without the game scene: an e-mail list filter, a sheet that lays
 * out every dog, the ObjectSerializer save format, XML translations and the game settings lookup.
 * Start resets the host and points its data folder at a fresh folder. Assets points Resources at
 * another fresh folder holding the files a test needs. Because Assets changes the static
 * Resources.Folder, the value seen at construction is put back in Dispose, which xUnit calls after
 * each test on its own class instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The tools and data calls outside the game's scene.</summary>
public class ToolsTests : IDisposable
{
    /// <summary>
    /// Captured once per test, because xUnit builds a new instance for each test.
    /// </summary>
    private readonly string resources = Resources.Folder;

    public void Dispose() => Resources.Folder = resources;

    private static string Start()
    {
        // The reset comes before the folder is set, so state left by earlier tests in the same
        // process does not carry over.
        Host.Reset();
        string folder = Launch.NewFolder();
        Host.SetDataFolder(folder);
        return folder;
    }

    /// <summary>Points Resources at a folder of the test's own, holding the given files.</summary>
    private static void Assets(params (string path, string text)[] files)
    {
        // Each call replaces the previous folder, so all of one test's files must go in a single
        // call.
        Resources.Folder = Launch.NewFolder();
        foreach (var (path, text) in files)
        {
            string file = Path.Combine(Resources.Folder, path);
            // Creates nested folders, such as Translations, before writing the file.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }
    }

    [Fact]
    public void Search_writes_the_gmail_lines_lowercased()
    {
        // The current directory is process-wide, so it points at the fresh folder only for this
        // test and is restored in finally.
        string before = Environment.CurrentDirectory;
        Environment.CurrentDirectory = Start();
        try
        {
            File.WriteAllLines(@"d:\email gmail.txt", new[] { "Ann@GMail.com", "bob@yahoo.fr", "carl@gmail.com" });
            new GameObject("Search").AddComponent<searchemail>().Search();
            // The mixed-case gmail address is lowercased, the other domain is dropped, and the
            // order is kept.
            Assert.Equal(new[] { "ann@gmail.com", "carl@gmail.com" }, File.ReadAllLines(@"d:\email gmail 2.txt"));
        }
        finally
        {
            Environment.CurrentDirectory = before;
        }
    }

    [Fact]
    public void CreatDog_lays_out_the_dogs_eight_a_row_and_swaps_their_heads()
    {
        Start();
        var dogs = ScriptableObject.CreateInstance<DogItems>();
        var sheets = new List<(string, string)>();
        // Nine dogs is one more than a row holds, so the last dog wraps to a new row.
        for (int i = 0; i < 9; i++)
        {
            dogs.list.Add(new DogItem { id = i + 1, name = "Dog" + i });
            foreach (string part in new[] { "normal", "body", "hurt" })
                sheets.Add(($"DogItem/Dog{i}/dogSheet/{part}.png", ""));
        }
        Assets(sheets.ToArray());
        var prefabs = new GameObject("Prefabs");
        // The template sits under an inactive parent, so the prefab itself stays out of play while
        // copies are made from it.
        prefabs.SetActive(false);
        var prefab = new GameObject("DogPrefab").AddComponent<DogAnimation>();
        prefab.transform.SetParent(prefabs.transform);
        prefab.headRenderer = new GameObject("Head").AddComponent<SpriteRenderer>();
        prefab.bodyRenderer = new GameObject("Body").AddComponent<SpriteRenderer>();
        prefab.headRenderer.transform.SetParent(prefab.transform);
        prefab.bodyRenderer.transform.SetParent(prefab.transform);
        var display = new GameObject("Display").AddComponent<DisplayAllDogs>();
        display.dogPref = prefab.gameObject;
        display.dogs = dogs;
        // Columns are 2 apart and rows are 3 apart.
        display.offsetX = 2;
        display.offsetY = 3;

        display.CreatDog();

        Assert.Equal(dogs.list.Select(d => d.name), display.dogsList.Select(d => d.name));
        // Index 7 is the eighth dog, the last of the first row: 7 × 2 = 14.
        Assert.Equal(new Vector3(14, 0, 0), display.dogsList[7].transform.position);
        // Index 8 starts the second row at x 0, y 3.
        Assert.Equal(new Vector3(0, 3, 0), display.dogsList[8].transform.position);
        // The head sprite is loaded onto the item while the layout is built.
        Assert.NotNull(dogs.list[8].Head);
        Assert.Same(dogs.list[8].Body, display.dogsList[8].bodyRenderer.sprite);
        // Hurt and Normal switch every head renderer between each item's Hurt and Head sprites.
        display.Hurt();
        Assert.All(display.dogsList, (d, i) => Assert.Same(dogs.list[i].Hurt, d.headRenderer.sprite));
        display.Normal();
        Assert.All(display.dogsList, (d, i) => Assert.Same(dogs.list[i].Head, d.headRenderer.sprite));
    }

    [Fact]
    public void ObjectSerializer_round_trips_a_list_a_scriptable_an_encrypted_file_and_bytes()
    {
        string folder = Start();
        var dogs = new List<DogItem> { new DogItem { id = 3, name = "Rex" } };
        // An in-memory round trip of a plain list.
        var copy = (List<DogItem>)ObjectSerializer.ByteArrayToObject(ObjectSerializer.ObjectToByteArray(dogs));
        Assert.Equal("Rex", copy[0].name);

        var asset = ScriptableObject.CreateInstance<DogItems>();
        asset.list.AddRange(dogs);
        // SerializeItem on a scriptable gives a wrapper, and its scriptable field holds the
        // restored asset.
        var wrapped = (DogItems)ObjectSerializer.DeserializeItem(ObjectSerializer.SerializeItem(asset)).scriptable;
        Assert.Equal(3, wrapped.list.Single().id);

        string file = Path.Combine(folder, "dogs.sav");
        ObjectSerializer.SerializeItem(file, new BinaryFormatter(), dogs);
        // The file is encrypted, so the name does not appear in its bytes read as UTF-8.
        Assert.DoesNotContain("Rex", Encoding.UTF8.GetString(File.ReadAllBytes(file)));
        Assert.Equal("Rex", ObjectSerializer.DeserializeItem<DogItem>(file, new BinaryFormatter()).Single().name);

        byte[] data = { 1, 2, 3, 4 };
        byte[] cypher = ObjectSerializer.SerializeItem(data);
        // IndexOf on a span searches for the whole 4-byte sequence. A negative result means the
        // plain bytes never appear contiguously in the output.
        Assert.True(cypher.AsSpan().IndexOf(data) < 0);
        Assert.Equal(data, ObjectSerializer.DeserializeCypherItem(cypher));
    }

    [Fact]
    public void ObjectSerializer_reads_back_a_scriptable_saved_to_an_encrypted_file()
    {
        string file = Path.Combine(Start(), "dogs.asset");
        var asset = ScriptableObject.CreateInstance<DogItems>();
        asset.list.Add(new DogItem { id = 3, name = "Rex" });
        ObjectSerializer.SerializeItem(file, new BinaryFormatter(), asset);
        // The non-generic DeserializeItem again returns the wrapper.
        Assert.Equal(3, ((DogItems)ObjectSerializer.DeserializeItem(file, new BinaryFormatter()).scriptable).list.Single().id);
    }

    [Fact]
    public void ObjectSerializer_gives_null_and_logs_an_error_for_a_file_it_did_not_write()
    {
        string file = Path.Combine(Start(), "notes.txt");
        // Plain text, not in the save format.
        File.WriteAllText(file, "these are notes, not a save written by the game");
        var log = new StringWriter();
        TextWriter error = Console.Error;
        // The error is expected on Console.Error. The writer is swapped so the message can be
        // checked, and the original is restored in finally.
        Console.SetError(log);
        try
        {
            Assert.Null(ObjectSerializer.DeserializeItem<DogItem>(file, new BinaryFormatter()));
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Contains("ERROR", log.ToString());
    }

    /// <summary>
    /// Play appears under both Menu and Shop. Best's text is escaped twice and padded with spaces
    /// and newlines. Shop starts with a comment node.
    /// </summary>
    private const string English =
        "<Root><Menu><TranslatedContent Key=\"Play\">Play</TranslatedContent>\n" +
        "<TranslatedContent Key=\"Best\">\n   Best &amp;lt;score&amp;gt; \n</TranslatedContent></Menu>\n" +
        "<Shop><!-- names in the shop --><TranslatedContent Key=\"Play\">Swim</TranslatedContent></Shop></Root>";

    [Fact]
    public void Translation_looks_up_by_key_and_category_and_falls_back_to_English()
    {
        Start();
        Assets(("Translations/English.xml", English),
            ("Translations/French.xml", "<Root><Menu><TranslatedContent Key=\"Play\">Jouer</TranslatedContent></Menu></Root>"));
        var translation = new Translation();

        // SwitchLanguage returns the language it actually set.
        Assert.Equal(SystemLanguage.French, translation.SwitchLanguage(SystemLanguage.French));
        Assert.Equal("Jouer", translation.GetTranslation("Play"));
        // Unknown has no file and falls back to English.
        Assert.Equal(SystemLanguage.English, translation.SwitchLanguage(SystemLanguage.Unknown));
        // Without a category, the Menu entry wins over the Shop one.
        Assert.Equal("Play", translation.GetTranslation("Play"));
        // The translation is trimmed and its escaped angle brackets are decoded.
        Assert.Equal("Best <score>", translation.GetTranslation("Best"));
        Assert.Equal("Swim", translation.GetTranslation("Shop", "Play"));
        // A missing key gives this fixed text rather than null.
        Assert.Equal("InnerText not found", translation.GetTranslation("Quit"));
        XmlParsor.NodeData[] nodes = translation.GetNodeTranslationData("Shop");
        // Comment nodes are kept as nodes with no attributes.
        Assert.Equal(("#comment", 0), (nodes[0].nodeName, nodes[0].attributes.Length));
        XmlParsor.NodeData node = nodes[1];
        Assert.Equal(("TranslatedContent", "Swim"), (node.nodeName, node.innerText));
        Assert.Equal(("Key", "Play"), (node.attributes[0].attributeName, node.attributes[0].attributeValue));
    }

    [Fact]
    public void TranslationManager_Parse_replaces_key_and_category_tokens_and_Reinit_takes_the_saved_language()
    {
        Start();
        Assets(("Translations/English.xml", English),
            ("Translations/French.xml", "<Root><Menu><TranslatedContent Key=\"Play\">Jouer</TranslatedContent></Menu></Root>"));
        var manager = new GameObject("Translations").AddComponent<TranslationManager>();

        // ##Key## takes the lookup without a category and ##Category:Key## the lookup in that
        // category. Other text stays as it is.
        Assert.Equal("Play or Swim!", TranslationManager.Parse("##Play## or ##Shop:Play##!"));

        // The language is stored as the enum's integer value.
        PlayerPrefs.SetInt("Language", (int)SystemLanguage.French);
        manager.Reinit();
        Assert.Equal(SystemLanguage.French, TranslationManager.GetLanguage());
    }

    [Fact]
    public void GameSettings_finds_a_value_by_setting_type_and_ref_name()
    {
        var settings = ScriptableObject.CreateInstance<GameSettings>();
        settings.Add(new EconomicGameSettings());
        settings.Add(new FightSystemGameSetting());

        // The values come from each settings class's own defaults, found by type name and then by
        // ref name.
        Assert.Equal(200, settings.GetSettingFromType("EconomicGameSettings").GetSettingValue("TwiceSkinReward"));
        Assert.Equal(2.5f, settings.GetSettingFromType("FightSystemGameSetting").GetSettingValue("fillingTime"));
        // A type that was never added gives null.
        Assert.Null(settings.GetSettingFromType("DrawGameplaySettings"));
    }
}
