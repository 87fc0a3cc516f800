// Stands in for the SimpleSQL plug-in's manager: hands its queries on to the NuGet package
// sqlite-net-pcl, on the database file that the scene gives it.
using System.Collections.Generic;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    public class SimpleSQLManager : MonoBehaviour
    {
        public string databaseFile;

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            using (SQLiteConnection db = new SQLiteConnection(databaseFile, SQLiteOpenFlags.ReadOnly))
            {
                return db.Query<T>(sql, args);
            }
        }
    }
}
