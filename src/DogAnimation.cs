/*
 * Holds one dog's head, hurt head and body sprites and shows them on two renderers. LoadDog fills
 * them from a DogItem or from a three-sprite array, and the other methods swap only the head
 * between normal and hurt.
 */
using UnityEngine;
using UnityEngine.UI;

public class DogAnimation : MonoBehaviour
{

    public SpriteRenderer bodyRenderer;
    public SpriteRenderer headRenderer;
    public enum States { Normal, Hurt}
    States currentState;
    Sprite headNormal;
    Sprite headHurt;
    Sprite body;
    public void LoadDog(DogItem dog)
    {
        headNormal = dog.Head;
        body = dog.Body;
        headHurt = dog.Hurt;
        headRenderer.sprite = headNormal;
        bodyRenderer.sprite = body;
    }
    /// <summary>
    /// The order is head, body, hurt, so the array needs at least three entries.
    /// </summary>
    public void LoadDog(Sprite[] sprites)
    {
        headNormal = sprites[0];
        body = sprites[1];
        headHurt = sprites[2];
        headRenderer.sprite = headNormal;
        bodyRenderer.sprite = body;
    }
    /// <summary>
    /// Compares against the last state set here; Normal and Hurt change the head without updating
    /// currentState.
    /// </summary>
    public void SwapHead(States state)
    {
        if (state != currentState)
        {
            switch (state)
            {
                case States.Normal:

                    headRenderer.sprite = headNormal;
                    break;
                    case States.Hurt:

                    headRenderer.sprite = headHurt;
                    break;
            }
            currentState = state;
        }
    }

    internal void Normal()
    {
        headRenderer.sprite = headNormal;
    }

    internal void Hurt()
    {
        headRenderer.sprite = headHurt;
    }
}
