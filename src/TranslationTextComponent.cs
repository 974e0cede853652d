/*
 * Fills a Text or InputField on the same object with the translation for key, optionally within
 * category. Awake translates once. Update compares a cached language with TranslationManager's,
 * and on a difference it recaches and translates again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslationTextComponent : MonoBehaviour
{
    public string category = string.Empty;
    public string key = string.Empty;
    private SystemLanguage _language;
    public Text textComponent;
    public UnityEngine.UI.InputField inputField;

    private void Awake()
    {
        Translate();
    }

    private void Update()
    {
        // _language is set only in Init, so the first Update retranslates unless the current
        // language equals the enum's default value.
        if (_language != TranslationManager.GetLanguage())
        {
            Init();
            Translate();
        }
    }

    private void Init()
    {
        _language = TranslationManager.GetLanguage();
    }

    private void Translate()
    {
        // An empty key leaves the authored text untouched.
        if (key == string.Empty)
        {
            return;
        }

        // Components are looked up once and kept, and a reference assigned in the Inspector takes
        // precedence.
        if (textComponent == null)
        {
            textComponent = GetComponent<Text>();
        }

        if (inputField == null)
        {
            inputField = GetComponent<UnityEngine.UI.InputField>();
        }

        if (textComponent == null && inputField == null)
        {
            Debug.LogError("TranslationTextComponent::Translate : Failed to find text component on gameobject.");
            return;
        }

        if (category == string.Empty)
        {
            // When both a Text and an InputField exist, the Text receives the translation and the
            // InputField is left alone.
            if (textComponent != null)
            {
                textComponent.text = TranslationManager.GetTranslationStatic(key, string.Empty);
            }

            else
            {
                inputField.text = TranslationManager.GetTranslationStatic(key, string.Empty);
            }

            return;
        }

        if (textComponent != null )
        {
            textComponent.text = TranslationManager.GetTranslationStatic(key, category);
        }
        else
        {
            inputField.text = TranslationManager.GetTranslationStatic(key, category);
        }
    }
}
