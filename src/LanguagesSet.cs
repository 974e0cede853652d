/*
 * Holds language entries in a public list; Add and Remove leave that list unchanged.
 */
using System.Collections.Generic;

public class LanguagesSet : MultiItemSO
{

    public List<BaseLanguages> list = new List<BaseLanguages>();

    public LanguagesSet()
    {
    }

    public override void Add(BaseC item)
    {

    }

    public override void Remove(BaseC item)
    {

    }
}
