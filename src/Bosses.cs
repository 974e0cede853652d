/*
 * Exposes a typed boss list; Add and Remove throw NotSupportedException instead of editing it.
 */
using System;
using System.Collections.Generic;

public class Bosses : MultiItemSO
{

    public List<Boss> list = new List<Boss>();

    public Bosses()
    {
    }

    public override void Add(BaseC item)
    {
        throw new NotSupportedException();
    }

    public override void Remove(BaseC item)
    {
        throw new NotSupportedException();
    }
}
