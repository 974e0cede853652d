/*
 * A serializable language entry with a Unity language, an availability flag and a local name
 * string.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseLanguages : BaseC
{
    public SystemLanguage language = SystemLanguage.Unknown;
    public bool isAvailable;

    public string localLanguage = string.Empty;

}
