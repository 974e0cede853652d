/*
 * Shows one dog in the scrolling gallery. Setup paints it according to ownership, and selection
 * briefly swaps the head for the hurt sprite and sends the name, or a placeholder, to the scroll
 * snap's info text.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class MultiItemsDogItem : MultiItemsChild
{
    public SpriteRenderer body;
    public SpriteRenderer head;
    public SpriteRenderer hurt;
    DogItem _dogItem;
    public HorizontalScrollSnap scrollSnap;
    public Color color;
    public Material greyMat, spriteDefault;
    [SerializeField] GameManager gameManager;
    public override void Setup(object parametter)
    {
        if (parametter is DogItem)
        {
            _dogItem = (DogItem)parametter;
            head.sprite = _dogItem.Head;
            body.sprite = _dogItem.Body;
            hurt.sprite = _dogItem.Hurt;
            // Owned dogs show in full colour, unowned hidden ones as a black silhouette, and other
            // unowned ones tinted with color through greyMat.
            if (_dogItem.Buyed)
            {
                hurt.color = head.color = body.color = Color.white;
                head.material = spriteDefault;
                body.material = spriteDefault;
                hurt.material = spriteDefault;
            }
            else
            {

            if(_dogItem.hidden)
                {
                    hurt.color = head.color = body.color = Color.black;
                    head.material = spriteDefault;
                    body.material = spriteDefault;
                    hurt.material = spriteDefault;
                }
                else
                {
                    hurt.color = head.color = body.color = color;
                    head.material = greyMat;
                    body.material = greyMat;
                    hurt.material = greyMat;
                }
            }

            parent.name = _dogItem.Name;
        }
        // Runs for any parameter, so the hurt sprite starts hidden even when the parameter isn't a
        // DogItem.
        hurt.gameObject.SetActive(false);
    }
    public override void OnSelected()
    {
        head.gameObject.SetActive(false);
        hurt.gameObject.SetActive(true);
        if (scrollSnap)
        {
            // The placeholder stays for an item with no dog, and for a dog that is neither buyed
            // nor visible, that is, hidden and not owned.
            string infoText = "** ???? **";
            if (_dogItem != null && _dogItem.buyed)
            {
                infoText = _dogItem.name;
            }

            else
            if (_dogItem != null && !_dogItem.hidden)
            {
                infoText = _dogItem.name;
            }

            scrollSnap.SetInfoTxt(infoText);
        }
        // Invoke by method name reverts the head one second later.
        Invoke("OnUnSelected", 1);
    }
    public override void OnUnSelected()
    {

        head.gameObject.SetActive(true);
        hurt.gameObject.SetActive(false);
    }
}
