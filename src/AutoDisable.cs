/*
 * Turns its object off delay seconds (scaled time) after it was turned on, so a pooled object
 * such as the dog's trail becomes free for ObjectPooler again. Each enable restarts the count.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour
{
    public float delay = 1f;

    private float _elapsedTime;

    private void OnEnable()
    {
        _elapsedTime = 0f;
    }

    private void Update()
    {
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime >= delay)
        {
            gameObject.SetActive(false);
        }
    }
}
