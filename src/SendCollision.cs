/*
 * Relays Unity's 2D and 3D collision and trigger callbacks from this object to other components by
 * SendMessage, using the same callback name and the same argument. The enter, stay and exit flags
 * each switch one phase on for all four callback kinds.
 */
using UnityEngine;

public class SendCollision : MonoBehaviour {
    /// <summary>
    /// SendMessage reaches every MonoBehaviour on each target's GameObject, not only the listed
    /// component, and by default logs an error when none of them has a matching method.
    /// </summary>
    public MonoBehaviour[] targets;

    public bool enter;
    public bool stay;
    public bool exit;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (enter)
        {
            // A null entry in targets throws and stops the loop before the remaining targets are
            // told.
            for (int i = 0; i < targets.Length; i++)
            {
                // Targets must sit on other GameObjects: sending to this object's own GameObject
                // would call these methods again and recurse without end.
                targets[i].SendMessage("OnCollisionEnter2D", other);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (enter)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnTriggerEnter2D", other);
            }
        }
    }

    /// <summary>
    /// The 3D callbacks forward their Collision and Collider arguments the same way as the 2D ones
    /// above.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (enter)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnCollisionEnter", other);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (enter)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnTriggerEnter", other);
            }
        }
    }

    /// <summary>
    /// Stay messages go out on every physics step while contact lasts, once per target each time.
    /// </summary>
    void OnCollisionStay2D(Collision2D other)
    {
        if (stay)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnCollisionStay2D", other);
            }
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (stay)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnTriggerStay2D", other);
            }
        }
    }

    void OnCollisionStay(Collision other)
    {
        if (stay)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnCollisionStay", other);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (stay)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnTriggerStay", other);
            }
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (exit)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnCollisionExit2D", other);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (exit)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnTriggerExit2D", other);
            }
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (exit)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnCollisionExit", other);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (exit)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SendMessage("OnTriggerExit", other);
            }
        }
    }
}
