/*
 * Reward panel that shows the gold amount as "x" plus count, emits that many particles on Emit,
 * and asks the game manager for the next pop-ups when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftDisplayer : MonoBehaviour
{
    public GameManager gameManager;
    public Text goldCount;
    public ParticleSystem particleSystem;
    public Animator anim;
    public int count;

    public void Init(int count)
    {
        goldCount.text = "x" + count;
        this.count = count;
    }

    public void Show()
    {
        anim.SetTrigger("Show");
    }

    public void Emit()
    {
        particleSystem.Emit(count);
    }

    public void OnClosed()
    {
        gameManager.DisplayPopUps();
    }
}
