/*
 * Submarine target. Init marks the spot where the dog is: the position the pooler gave the target
 * (the dog's lane, at the dog's height). Locked strikes that spot once with the Target sound: a
 * dog still within hitRadius of it is hit (Dog.Die(false)), one that has moved away is not. The
 * target then hides, free for the pooler again; a target already struck ignores Locked.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public float hitRadius = 1f;

    private Dog _dog;
    private Vector2 _spot;
    private bool _armed;

    public void Init(Dog dog, SubMarine subMarine)
    {
        _dog = dog;
        _spot = transform.position;
        _armed = true;
    }

    public void Locked()
    {
        if (!_armed)
            return;

        _armed = false;
        SoundManager.PlayFX(SoundManager.FXSound.Target);

        if (_dog != null && Vector2.Distance(_dog.transform.position, _spot) <= hitRadius)
        {
            _dog.Die(false);
        }

        gameObject.SetActive(false);
    }
}
