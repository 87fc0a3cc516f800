using UnityEngine;
using System.Collections.Generic;

public class GetData : MonoBehaviour
{
    public static GetData getdata;
    public SimpleSQL.SimpleSQLManager dbManager;
    public List<tbsong_lv1> ques;
    public int level;

    /// <summary>
    /// The first instance reads the songs and is kept across scene loads; the copies that later
    /// loads of GamePlay bring stay idle.
    /// </summary>
    void Awake()
    {
        if (getdata == null)
        {
            getdata = this;
            DontDestroyOnLoad(gameObject);
            ques = dbManager.Query<tbsong_lv1>("SELECT * FROM tbsong_lv1");
        }
    }
}
