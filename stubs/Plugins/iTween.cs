// Stands in for the iTween tween plug-in, which no registry serves: each call sets at once the
// transform's x, y or z that the hash names, with no tween in between.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        easeInQuint,
        easeOutElastic,
        linear,
        easeOutBack
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        target.transform.position = Set(target.transform.position, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        target.transform.localScale = Set(target.transform.localScale, args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        target.transform.eulerAngles = Set(target.transform.eulerAngles, args);
    }

    static Vector3 Set(Vector3 v, Hashtable args)
    {
        return new Vector3(Get(args, "x", v.x), Get(args, "y", v.y), Get(args, "z", v.z));
    }

    static float Get(Hashtable args, string key, float value)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : value;
    }
}
