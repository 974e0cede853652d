/*
 * Calls a method by name on the target's GameObject, or logs an error when no target is set.
 */
using UnityEngine;

public class SendEvent : MonoBehaviour {
    public MonoBehaviour target;

    public void Send(string method)
    {
        if (target != null)
            target.SendMessage(method);
        else
            Debug.LogError("Target is null");
    }
}
