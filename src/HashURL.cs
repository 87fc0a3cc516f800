/*
 * Static names for downloadable data: a base URL and the archive names cd2 to cd9. StartGame
 * stores ZIPNAME2 in PlayerPrefs, and HandleGamePlay.GetCD reads its third character.
 */
using UnityEngine;

public class HashURL
{
    public static string URL = "http://data.example/music/data/";
    public static string ZIPNAME2 = "cd2.zip";
    public static string ZIPNAME3 = "cd3.zip";
    public static string ZIPNAME4 = "cd4.zip";
    public static string ZIPNAME5 = "cd5.zip";
    public static string ZIPNAME6 = "cd6.zip";
    public static string ZIPNAME7 = "cd7.zip";
    public static string ZIPNAME8 = "cd8.zip";
    public static string ZIPNAME9 = "cd9.zip";
}
