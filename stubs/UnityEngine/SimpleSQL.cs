// Stand-in for the SimpleSQL plugin: a component that owns one SQLite database, handing on to
// sqlite-net. On first use it creates the working database from the shipped SQL file when the working
// one does not exist yet. Not the plugin: only the calls the scripts make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    public class SimpleSQLManager : MonoBehaviour
    {
        /// <summary>The shipped SQL file that builds the database.</summary>
        public string databaseFile;
        /// <summary>The folder that holds the working database.</summary>
        public string workingFolder;

        private SQLiteConnection connection;

        private SQLiteConnection Db
        {
            get
            {
                if (connection != null) return connection;
                Directory.CreateDirectory(workingFolder);
                string path = Path.Combine(workingFolder, Path.GetFileNameWithoutExtension(databaseFile) + ".db");
                bool exists = File.Exists(path);
                connection = new SQLiteConnection(path);
                if (!exists && SQLitePCL.raw.sqlite3_exec(connection.Handle, File.ReadAllText(databaseFile), out string error) != SQLitePCL.raw.SQLITE_OK)
                    throw SQLiteException.New(SQLite3.Result.Error, error);
                return connection;
            }
        }

        public T QueryFirstRecord<T>(out bool moreToCome, string sql, params object[] args) where T : new()
        {
            var rows = Db.Query<T>(sql, args);
            moreToCome = rows.Count > 1;
            return rows.FirstOrDefault();
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            return Db.Query<T>(sql, args);
        }

        public int Insert(object obj) { return Db.Insert(obj); }

        public int InsertAll(System.Collections.IEnumerable objects) { return Db.InsertAll(objects); }

        /// <summary>Updates the row whose [PrimaryKey] matches the object.</summary>
        public int UpdateTable(object obj)
        {
            var key = Key(obj.GetType());
            var columns = obj.GetType().GetProperties().Where(p => p != key).ToArray();
            string sql = "update " + obj.GetType().Name + " set " + string.Join(", ", columns.Select(c => c.Name + " = ?")) + " where " + key.Name + " = ?";
            return Db.Execute(sql, columns.Select(c => c.GetValue(obj)).Append(key.GetValue(obj)).ToArray());
        }

        public int Delete<T>(T obj)
        {
            var key = Key(typeof(T));
            return Db.Execute("delete from " + typeof(T).Name + " where " + key.Name + " = ?", key.GetValue(obj));
        }

        private static PropertyInfo Key(Type type)
        {
            return type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute)))
                ?? throw new Exception(type.Name + " has no [PrimaryKey]");
        }
    }
}
