/*
 * Wraps a Unity AnimationCurve so it can be sampled for a float at a given time; the update,
 * commit and restore overrides do nothing.
 */
using System;
using UnityEngine;

public class FloatCurve : BaseSO
{
    public AnimationCurve curve;

    public FloatCurve()
    {

    }

    /// <summary>
    /// Throws NullReferenceException if curve was never assigned.
    /// </summary>
    public float Evaluate(float time)
    {
        return curve.Evaluate(time);
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {

    }

    public override void Commit(object[] param, Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true)
    {

    }

    protected override void RestoreSet(object so)
    {

    }
}
