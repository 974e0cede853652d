/*
 * Lets a ScriptableObject travel through ISerializable formatters by storing its runtime type name
 * and every instance field as name/value pairs. GetObjectData records the assembly-qualified type
 * under ScriptableType, then each field. The deserialising constructor resolves that type, creates
 * a fresh instance, and assigns each field back by name.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Reflection;

/// <summary>
/// Wrapper around ScriptableObject to be able to serialize it
/// </summary>
[System.Serializable]
public class Wrapper : ISerializable
{
    public ScriptableObject scriptable;

    public Wrapper()
    {

    }

    public Wrapper(SerializationInfo info, StreamingContext context)
    {
        string scriptableTypeName = (string)info.GetValue("ScriptableType", typeof(string));

        System.Type t = System.Type.GetType(scriptableTypeName);
        // If the recorded type cannot be resolved, scriptable stays null and no error is raised.
        if (t == null) return;

        // Create a scriptable and set it as our target if possible
        scriptable = ScriptableObject.CreateInstance(t);
        if (scriptable == null) return;

        // We recover all serializable attributes
        var fields = scriptable.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy);
        foreach (var field in fields)
            field.SetValue(scriptable, info.GetValue(field.Name, field.FieldType));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // We save the real type of the contained scriptable first
        // This will allow us to be able to deserialize it later
        info.AddValue("ScriptableType", scriptable.GetType().AssemblyQualifiedName);

        // Then we save all serializable attributes
        var fields = scriptable.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy);
        foreach (var field in fields)
            info.AddValue(field.Name, field.GetValue(scriptable), field.FieldType);
    }
}
