/*
 * Base ScriptableObject for an update check: CheckForUpdate resets the state and passes the ids in
 * list to a caller-supplied update method, and the result comes back through OnUpdateCompleted,
 * which hands any non-null result to the subclass's BuildObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseSet : ScriptableObject
{
    public delegate void UpdateMethod(int[] ids, string buildTarget);
    public static bool threadCompleted = false;


    public List<BaseC> list = new List<BaseC>();


    public string FILE_NAME = string.Empty;
    protected int result = 0;
    /// <summary>
    /// progress is static like threadCompleted and download, so every set shares one value and any
    /// check resets it for all of them.
    /// </summary>
    public static float progress = 0;

    protected Dictionary<string, int> progressValues = new Dictionary<string, int>();
    protected Dictionary<string, byte[]> dataList = new Dictionary<string, byte[]>();

    public static bool download = false;
    protected string persitantPath = string.Empty;

    protected BaseSet()
    {

    }

    protected abstract void BuildObject(object[] result);

    public void CheckForUpdate(BaseSet.UpdateMethod updateMethod)
    {
        dataList.Clear();
        progressValues.Clear();

        progress = 0;
        result = 0;
        download = true;
        // Read and cached here because Unity's Application API must be called on the main thread.
        persitantPath = Application.persistentDataPath;
        var ids = new List<int>();
        foreach (var item in list)
        {
            ids.Add(item.id);
        }

        // The build target passed on is the fixed string "ANDROID".
        updateMethod(ids.ToArray(), "ANDROID");
    }

    public void OnUpdateCompleted(Exception ex, object[] e)
    {
        if (ex != null)
        {
            Debug.LogError(ex.Message);
        }
        else
        {
            // A null result with no exception is only logged, and BuildObject is skipped.
            if (e == null)
            {
                Debug.LogError("Result eqal null");
                return;
            }

            BuildObject(e);
        }
    }

    public abstract void AssignAssetBundle();

    public void Add(BaseC item)
    {
        list.Add(item);
    }

    public void Remove(BaseC item)
    {
        list.Remove(item);
    }

    public void UpdateField(object field)
    {

    }

}
