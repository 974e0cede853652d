/*
 * Two serializable records with the same texture bytes, description and end date; only News
 * derives from BaseC.
 */
using System;
using UnityEngine;

[Serializable]
public class News : BaseC
{
    public byte[] texture;
    public string description;
    public DateTime endDate;
}

[Serializable]
public class NewsS
{
    public byte[] texture;
    public string description;
    public DateTime endDate;
}
