/*
 * A serializable record of an unlock's type, name and code, all set by the constructor.
 */
using System;

[System.Serializable]
public class UnlockData
{
    public int type;
    public string name;
    public string code;

    public UnlockData(int type, string name, string code)
    {
        this.type = type;
        this.name = name;
        this.code = code;
    }
}
