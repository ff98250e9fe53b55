/*
 * One stage entry from the upgrade config, holding its name.
 */
using System;

[Serializable]
public class StageLevelInfo
{
    public string name;
}
