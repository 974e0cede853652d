/*
 * Runs the random box screen. The button is usable only while diamonds cover the box cost, and
 * opening a box draws a dog from the non-default, non-hidden entries, marks it bought, saves, and
 * shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomDog : MonoBehaviour
{
    public DogItems dogItems;
    public MultiItemsDogItem dogItem;
    public GameManager gameManager;
    public Button button;
    public Text boxCost;
    public Text newDog;
    public Text dogName;
    public Animator anim;
    public bool canClose;

    DogItem _currentDog;
    void Start()
    {
        boxCost.text = gameManager.boxCost.ToString();
    }

    // Update is called once per frame
    public void Update()
    {
        button.interactable = gameManager.Diamonds >= gameManager.boxCost;
    }
    public void GetRandomDog()
    {
        // Needs at least one eligible dog, or the indexing below throws; Random.Range with int
        // arguments excludes the upper bound.
        var dogList = dogItems.list.FindAll(d => !d.isDefault && !d.hidden);

        var currentDog = dogList[Random.Range(0, dogList.Count)];
        _currentDog = currentDog;
        // Buyed is read before Buy, so a dog already owned plays AddDog and hides the new label.
        if (currentDog.Buyed)
            SoundManager.PlayUI(SoundManager.UISounds.AddDog);
        else
        SoundManager.PlayUI(SoundManager.UISounds.NewDog);
        newDog.gameObject.SetActive(!currentDog.Buyed);
        dogName.text = currentDog.Name;
        GameManager.BuyBox();
        currentDog.Buy();
        dogItems.SaveItems();
        dogItem.Setup(currentDog);
    }

    public void SelectDog()
    {
        // Saves the dog's index in the full list, which is -1 if no dog has been drawn yet.
        PlayerPrefs.SetInt("SelectedDog", dogItems.list.IndexOf(_currentDog));
        PlayerPrefs.Save();


    }


    public void Close()
    {
        if (canClose)
        {
            anim.SetTrigger("Close");
            gameManager.ShowGameOver();
        }
    }

    public void StartGame()
    {

        gameManager.StartGame(true);
    }
}
