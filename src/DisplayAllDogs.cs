/*
 * Lays out one instance of the dog prefab per entry in the dogs collection, in a grid eight
 * columns wide, and skins each one through DogAnimation. It keeps the created components so that
 * Hurt and Normal can switch every head at once.
 */
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class DisplayAllDogs : MonoBehaviour
{
    public GameObject dogPref;
    [SerializeField]public List<DogAnimation> dogsList = new List<DogAnimation>();
    public DogItems dogs;
    public float offsetX;
    public float offsetY;





    // Start is called before the first frame update
    void Start()
    {
        
  
    }

    // Update is called once per frame
    void Update()
    {
     
    }
    public void CreatDog()
    {
        int d = 0;
        DestroyAll();
        dogsList.Clear();
        // Rows advance by offsetY and columns by offsetX, eight dogs per row; for example, 20 dogs
        // fill rows 0, 1 and 2 with 8, 8 and 4.
        for (int i = 0; i < dogs.list.Count; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                GameObject dog = Instantiate(dogPref, new Vector3(j* offsetX,i*offsetY,0), Quaternion.identity);
                dog.GetComponent<DogAnimation>().LoadDog(dogs.list[d]);
                dog.name = dogs.list[d].name;
                dogsList.Add(dog.GetComponent<DogAnimation>());
                d++;
                // Stops once every entry is placed; with a non-empty list this return always ends
                // the method, so the log below is reached only for an empty list.
                if (d == dogs.list.Count)
                {
                    return;
                }
            }
        }
        Debug.Log("ok");
    
    }
    public void Hurt()
    {
        foreach (DogAnimation d in dogsList)
        {
            d.Hurt();
        }
    }
    public void Normal()
    {
        foreach (DogAnimation d in dogsList)
        {
            d.Normal();
        }
    }
    void DestroyAll()
    {
        foreach (DogAnimation d in dogsList)
        {
            Destroy(d.gameObject);
        }
    }
}
