/*
 * Holds credit entries in a public list; Add and Remove leave that list unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class Credits : MultiItemSO
{

    public List<CreditElement> list = new List<CreditElement>();

    public Credits()
    {
    }

    public override void Add(BaseC item)
    {

    }

    public override void Remove(BaseC item)
    {

    }
}
