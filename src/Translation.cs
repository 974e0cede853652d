/*
 * Chooses a language, loads its XML text table from Resources/Translations, and answers key
 * lookups through an XmlParsor. Init prefers a saved Language PlayerPrefs integer and otherwise
 * uses the device language. Init and SwitchLanguage both fall back to English when no file
 * matches, returning the language actually loaded.
 */
using UnityEngine;

public class Translation
{
    private XmlParsor _xmlParsor = new XmlParsor();

    public SystemLanguage Init()
    {
        SystemLanguage language = SystemLanguage.English;

        if (PlayerPrefs.HasKey("Language"))
        {
            language = (SystemLanguage)PlayerPrefs.GetInt("Language");
        }
        else
        {
            language = Application.systemLanguage;
        }

        // For example, French loads the resource Translations/French.
        string fileName = "Translations/" + language.ToString();

        if (!_xmlParsor.LoadFile(fileName))
        {
            _xmlParsor.LoadFile("Translations/English");
            language = SystemLanguage.English;
        }
        return language;

    }

    public SystemLanguage SwitchLanguage(SystemLanguage _Language)
    {
        string fileName = "Translations/" + _Language.ToString();
        if (!_xmlParsor.LoadFile(fileName))
        {
            _xmlParsor.LoadFile("Translations/English");
            return SystemLanguage.English;
        }
        return _Language;
    }

    public XmlParsor.NodeData[] GetNodeTranslationData(string _Category)
    {
        return _xmlParsor.GetAllNodeData(_Category);
    }

    public string GetTranslation(string _KeyValue)
    {
        // This searches every TranslatedContent node; the two-argument overload searches only
        // under the first node named after the category.
        return _xmlParsor.GetInnerTextWithAttributeValue("TranslatedContent", "Key", _KeyValue);
    }

    public string GetTranslation(string _Category, string _KeyValue)
    {
        return _xmlParsor.GetInnerTextWithAttributeValue(_Category, "TranslatedContent", "Key", _KeyValue);
    }
}
