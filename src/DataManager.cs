using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using EvroLio.Utils;
using UnityEngine;

/// <summary>
/// The game's data tables, read from the JSON files in Resources/Data.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    public GlobalConfig CurGlobalConfig;
    public RankAwardList rankAwardList;
    public ItemDataList itemDataList;
    public SkillInfoList skillInfoList;

    protected override void Awake()
    {
        base.Awake();
        CurGlobalConfig = new GlobalConfig { table = Load("GlobalConfig") };
        rankAwardList = new RankAwardList { table = Load("RankAward") };
        itemDataList = new ItemDataList { itemDict = Rows<ItemData>(Load("Item")) };
        skillInfoList = new SkillInfoList { skillDict = Rows<SkillInfoData>(Load("SkillInfo")) };
    }

    public static Hashtable Load(string name)
    {
        return FCJson.jsonDecode(((TextAsset)EvroLio.ResourceLoader.Load("Data/" + name)).text) as Hashtable;
    }

    /// <summary>
    /// Each row of the table, keyed by its id, with the fields of T named as the row's keys.
    /// </summary>
    public static Dictionary<string, T> Rows<T>(Hashtable table) where T : new()
    {
        Dictionary<string, T> rows = new Dictionary<string, T>();
        foreach (DictionaryEntry entry in table)
        {
            T row = new T();
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                object value = field.Name == "id" ? entry.Key : ((Hashtable)entry.Value)[field.Name];
                if (value != null)
                    field.SetValue(row, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, Convert.ToInt32(value)) : Convert.ChangeType(value, field.FieldType));
            }
            rows[(string)entry.Key] = row;
        }
        return rows;
    }
}

public class GlobalConfig
{
    public Hashtable table;

    public float getConfig(string key)
    {
        return (float)(double)table[key];
    }
}

/// <summary>
/// The gold of each rank of each board; ranks past the list get none.
/// </summary>
public class RankAwardList
{
    public Hashtable table;

    public int GetAwardNum(int boardIndex, int rank)
    {
        ArrayList golds = (ArrayList)table[boardIndex.ToString()];
        return rank >= 1 && rank <= golds.Count ? (int)(double)golds[rank - 1] : 0;
    }
}

public class ItemData
{
    public string id;
    public string icon;
    public string modelItem;
    public string var2;
    public int skillID;
}

public class ItemDataList
{
    public Dictionary<string, ItemData> itemDict;

    public ItemData GetData(string id)
    {
        return itemDict[id];
    }
}
