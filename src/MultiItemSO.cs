/*
 * Base for sets that keep items in a typed list: subclasses supply Add and Remove, while the
 * generic helpers find items by id or default flag and hand out new ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public abstract class MultiItemSO : BaseSO
{
    protected MultiItemSO()
    {
    }

    protected string GetPlateform()
    {
        return "ANDROID";
    }

    public abstract void Add(BaseC item);
    public abstract void Remove(BaseC item);

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        throw new NotSupportedException();
    }

    public override void Commit(object[] param, Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true)
    {
        throw new NotSupportedException();
    }

    protected override void RestoreSet(object so)
    {
        SerializeSet();
    }
    public void AssignId(ref BaseC item, List<BaseC> list)
    {
        // The new id is the highest id plus one: ids 3, 7 and 5 give 8, and an empty list gives 1.
        var higherId = 0;
        for (var i = 0; i < list.Count; i++)
        {
            higherId = Mathf.Max(list[i].id, higherId);
        }

        item.id = higherId + 1;
    }

    public T GetDefault<T>(List<T> list) where T : BaseC
    {
        return list.Find(w => w.isDefault);
    }

    public List<T> GetDefaults<T>(List<T> list) where T : BaseC
    {
        return list.FindAll(w => w.isDefault);
    }

    public GameObject GetGameObjectFromId<T>(List<T> list, int id) where T : BaseC
    {
        var item = list.SingleOrDefault(w => w.id == id);
        // SingleOrDefault throws if two items share the id, and an unknown id leaves item null, so
        // reading path throws.
        return Resources.Load<GameObject>(item.path);
    }

    public virtual T GetFromId<T>(List<T> list, int id) where T : BaseC
    {
        // Zero or negative ids fall back to the first item flagged isDefault.
        if (id > 0)
        {
            return list.Find(w => w.id == id);
        }
        else
        {
            return GetDefault(list);
        }
    }

    public object Clone()
    {
        return MemberwiseClone();
    }

    public int GetUnicId<T>(List<T> list) where T : BaseC
    {
        int id;
        int c = 1;

        // Tries count plus 1, then plus 2 and so on until no item has that id; ids 1, 2 and 4 try
        // 4 first and then return 5, and an empty list returns 1.
        do
        {
            id = (list.Count == 0) ? 1 : list.Count + c;
            c++;
        }
        while (list.Count(i => i.id == id) > 0);

        return id;
    }
}
