/*
 * Keeps a list of spawned GameObjects and hands back an inactive one before instantiating a new
 * copy of the given prefab, so the list only grows. Both lookups move a reused object to the
 * requested position but leave its active state alone, so the caller activates it. Destroying the
 * pooler destroys every pooled object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public List<GameObject> objects = new List<GameObject>();

    public T GetObject<T>(GameObject prefab, Vector3 position)
        where T : MonoBehaviour
    {
        for(int i = 0; i < objects.Count; i++)
        {
            // Only inactive objects that carry a T are reused, whatever prefab they came from.
            if (!objects[i].activeInHierarchy && objects[i].GetComponent<T>() != null)
            {
                objects[i].transform.position = position;
                return objects[i].GetComponent<T>();
            }
        }

        //create one
        this.objects.Add(Instantiate(prefab, position, Quaternion.identity));
        return objects[objects.Count-1].GetComponent<T>();
    }

    //same with prefab GameObject
    public GameObject GetObject(GameObject prefab, Vector3 position)
    {
        for(int i = 0; i < objects.Count; i++)
        {
            // Any inactive entry is reused, even one made from another prefab.
            if (objects[i].activeInHierarchy == false)
            {
                objects[i].transform.position = position;
                return objects[i];
            }
        }

        //create one
        this.objects.Add(Instantiate(prefab, position, Quaternion.identity));
        return objects[objects.Count - 1];
    }

    private void OnDestroy()
    {
        //destroy all objects

        for(int i = 0; i < objects.Count; i++)
        {
            Destroy(objects[i]);
        }

        objects.Clear();
    }
}
