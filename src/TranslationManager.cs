/*
 * Keeps one persistent object that owns a Translation and exposes its lookups and language
 * switching. Static wrappers give empty text or English when no instance exists. Parse finds
 * ##...## tokens in text and swaps each for the result of ParseToken, which reads an optional
 * category and a key and looks them up through GetTranslationStatic.
 */
using System;
using UnityEngine;

public class TranslationManager : MonoBehaviour, IDisposable
{
    private static TranslationManager instance = null;
    private SystemLanguage language;

    private Translation Translator = new Translation();

    void Awake()
    {
        // The first instance wins and later copies destroy their own object, so static calls
        // always reach the surviving one.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        
        instance = this;
        
        DontDestroyOnLoad(gameObject);
        tag = "Destroy-Zone";

        language = Translator.Init();
    }

    public void Dispose()
    {
        instance = null;
    }

    public void Reinit()
    {
        language = Translator.Init();
    }

    public XmlParsor.NodeData[] GetNodeTranslationData(string _Category)
    {
        return Translator.GetNodeTranslationData(_Category);
    }

    public string GetTranslation(string _KeyValue)
    {
        return Translator.GetTranslation(_KeyValue);
    }
    public string GetTranslation(string _Category, string _KeyValue)
    {
        return Translator.GetTranslation(_Category, _KeyValue);
    }

    public void SwitchLanguage(SystemLanguage _Language)
    {
        language = Translator.SwitchLanguage(_Language);
    }

    public static bool IsPresent()
    {
        return instance != null;
    }

    public static string GetTranslationStatic(string _KeyValue, string _Category = "")
    {
        if (instance == null)
        {
            return string.Empty;
        }
        
        // An empty category selects the single-key lookup.
        if (_Category == string.Empty)
        {
            return instance.GetTranslation(_KeyValue);
        }
        else
        {
            return instance.GetTranslation(_Category, _KeyValue);
        }
    }

    public static SystemLanguage GetLanguage()
    {
        if (instance == null)
        {
            return SystemLanguage.English;
        }
        
        return instance.language;
    }

    public static void SetLanguage(SystemLanguage _Language)
    {
        if (instance == null)
        {
            return;
        }
        
        instance.SwitchLanguage(_Language);
    }






    //Helpers

    public static string Parse(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return message;
        }

        // Each pass handles at most one token, so the cap bounds the work to 100 tokens.
        int loops = 100;

        int pos = 0;
        int pos2 = 0;

        string tok = "##";

        string token = string.Empty;

        string msg = message;


        while (loops-- > 0)
        {
            pos = msg.IndexOf(tok);

            if (pos < 0)
            {
                break;
            }

            // msg is a scanning copy, while replacements go into message; this drops everything up
            // to and including the opening marker.
            msg = msg.Remove(0, pos + 2);

            pos2 = msg.IndexOf(tok);

            // Stops on an unclosed marker, and also on "####", where pos2 is 0.
            if (pos2 <= 0)
            {
                break;
            }

            // For "Hi ##ui:ok## x", msg is "ui:ok## x" and pos2 is 5, so token becomes
            // "##ui:ok##".
            token = tok + msg.Substring(0, pos2 + 2);

            // Replace swaps every occurrence of this token at once.
            message = message.Replace(token, ParseToken(token));

            msg = msg.Remove(0, pos2 + 2);
        }


        return message;
    }

    public static string ParseToken(string token)
    {
        // Removes both two-character markers.
        token = token.Remove(0, 2);
        token = token.Remove(token.Length - 2, 2);

        string[] tokens = token.Split(new char[] { ':' });
        if(tokens.Length == 0)
        {
            return token;
        }
        else if (tokens.Length == 1)
        {
            token = GetTranslationStatic(tokens[0]);
        }
        else
        {
            // With two or more parts, the first is the category and the second the key, and later
            // parts are ignored.
            token = GetTranslationStatic(tokens[1], tokens[0]);
        }

        return token;
    }


}
