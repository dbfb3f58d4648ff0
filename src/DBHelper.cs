/*
 * Wraps two SimpleSQL databases behind static generic query and write methods. The databases are
 * found in the scene by the tags StaticDb and DynamicDb and cached on first use. Each method
 * catches any exception, logs it with the type name of T, and then returns null or does nothing,
 * so a caller sees a failure only as a null result or a missing change. The id-based overloads
 * take the table name from the type name of T. ModifyUserTable and CleanUserTable build on these
 * methods to upsert or remove rows of the user table.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleSQL;
using System;

public class DBHelper
{
    /// <summary>
    /// Cached managers that stay null until the matching property is first read.
    /// </summary>
    static SimpleSQLManager staticDbManager;
    static SimpleSQLManager dynamicDbManager;

    public static SimpleSQLManager StaticDb
    {
        get
        {
            // The lookup runs again whenever the field is null, including after the cached object
            // is destroyed, because Unity's == null is then true. If no object has the tag,
            // GetComponent is called on null and throws. Inside the query methods' try blocks,
            // that exception is caught and logged.
            if(staticDbManager == null)
            {
                staticDbManager = GameObject.FindGameObjectWithTag("StaticDb").GetComponent<SimpleSQLManager>();
            }
            return staticDbManager;
        }
    }

    public static SimpleSQLManager DynamicDb
    {
        get
        {
            if(dynamicDbManager == null)
            {
                dynamicDbManager = GameObject.FindGameObjectWithTag("DynamicDb").GetComponent<SimpleSQLManager>();
            }
            return dynamicDbManager;
        }
    }

    /// <summary>
    /// 获取静态数据表的一个记录
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static T StaticQuery<T>(string sql) where T : class, new ()
    {
        // For a class T, default is null, and that is what the method returns when the query
        // throws. The call fills moreToCome, but the method does not pass it back.
        T item = default;

        bool moreToCome = false;
        try
        {
            item = StaticDb.QueryFirstRecord<T>(out moreToCome, sql);
        }
        catch (Exception e)
        {
            Debug.Log("StaticDb.Query error from table : " + typeof(T).Name + "  message : " + e.Message);
        }

        return item;
    }

    /// <summary>
    /// 获取静态数据表的结果集
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static List<T> StaticQueryAll<T>(string sql) where T : class, new()
    {
        try
        {
            return StaticDb.Query<T>(sql);
        }
        catch (Exception e)
        {
            Debug.Log("StaticDb.QueryAll error from table : " + typeof(T).Name + "  message : " + e.Message);
        }
        // Returns null, not an empty list, on failure, so callers must check before iterating.
        return null;
    }

    /// <summary>
    /// 获取动态数据表的一个记录
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static T DynamicQuery<T>(string sql) where T : class, new()
    {
        T item = default;

        bool moreToCome = false;
        try
        {
            item = DynamicDb.QueryFirstRecord<T>(out moreToCome, sql);
        }
        catch (Exception e)
        {
            Debug.Log("DynamicDb.Query error from table : " + typeof(T).Name + "  message : " + e.Message);
        }
        return item;
    }

    /// <summary>
    /// 获取动态数据表的一个记录
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="id"></param>
    /// <returns></returns>
    public static T DynamicQuery<T>(int id) where T : class, new()
    {
        // With T = User and id 5, this builds "select * from User where id = 5", so the class name
        // must match the table name.
        string sql = string.Format("select * from {0} where id = {1}", typeof(T).Name, id);
        return DynamicQuery<T>(sql);
    }

    /// <summary>
    /// 获取动态数据表的结果集
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static List<T> DynamicQueryAll<T>(string sql) where T : class, new()
    {
        try
        {
            return DynamicDb.Query<T>(sql);
        }
        catch (Exception e)
        {
            Debug.Log("DynamicDb.QueryAll error from table : " + typeof(T).Name + "  message : " + e.Message);
        }
        return null;
    }

    /// <summary>
    /// 向动态数据表存一个记录
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="item"></param>
    public static void Insert<T>(T item) where T : class, new()
    {
        try
        {
            DynamicDb.Insert(item);
        }
        catch (Exception e)
        {
            Debug.Log("DynamicDb.Insert error from table : " + typeof(T).Name + "  message : " + e.Message);
        }
    }

    /// <summary>
    /// 向动态数据表存一个集合
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="collection"></param>
    public static void InsertAll<T>(List<T> collection) where T : class, new()
    {
        try
        {
            DynamicDb.InsertAll(collection);
        }
        catch (Exception e)
        {
            Debug.Log("DynamicDb.InsertAll error from table : " + typeof(T).Name + "  message : " + e.Message);
        }
    }

    /// <summary>
    /// 更新动态数据表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="item"></param>
    public static void Update<T>(T item) where T : class, new()
    {
        try
        {
            DynamicDb.UpdateTable(item);
        }
        catch (Exception e)
        {
            Debug.Log("DynamicDb.Update error from table : " + typeof(T).Name + "  message : " + e.Message);
        }
    }
    /// <summary>
    /// 删除动态数据表中的一个记录
    /// </summary>
    /// <param name="id"></param>
    /// <typeparam name="T"></typeparam>
    public static void Delete<T>(int id) where T : class, new()
    {
        // The row is looked up first because the library's Delete takes the object, not an id. A
        // missing row is only logged.
        T item = DynamicQuery<T>(string.Format("select * from {0} where id = {1}", typeof(T).Name, id.ToString()));
        if(item != null)
        {
            DynamicDb.Delete<T>(item);
        }
        else
        {
            Debug.Log("DynamicDb.Delete error from table : " + typeof(T).Name + "  not found obj");
        }
    }
    /// <summary>
    /// 更新指定user表
    /// </summary>
    /// <param name="id"></param>
    /// <param name="status"></param>
    public static void ModifyUserTable (int id, string status)
    {
        // Upserts one user row keyed by id. An existing row gets the new Status; otherwise a row
        // with this ID and Status is inserted. UserHelper.Logout uses ids 5 and 1 this way.
        var user = DynamicQuery<User>(string.Format("select * from user where id = {0}", id));
        if (user != null)
        {
            user.Status = status;
            Update(user);
        }
        else
        {
            user = new User { ID = id, Status = status };
            Insert(user);
        }
    }
    /// <summary>
    /// 清除指定user表
    /// </summary>
    /// <param name="id"></param>
    public static void CleanUserTable(int id)
    {
        // Delete repeats this lookup by the same id before removing the row. If no row exists,
        // nothing happens and nothing is logged.
        var user = DynamicQuery<User>(string.Format("select * from user where id = {0}", id));
        if (user != null)
        {
            Delete<User>(user.ID);
        }
    }
}
