/*
 * Persists a subclass of SaveData as a binary file under Application.persistentDataPath, with
 * overridable hooks around each stage. SaveToFile calls OnSaveStarted, then BinaryFormatter calls
 * GetObjectData, which hands the SerializationInfo to OnWriteSave, and then OnSaveFinished runs.
 * LoadFromFile deserializes through the (info, ctxt) constructor, which keeps the info and calls
 * OnReadSave. Once the whole object graph is built, OnDeserialization passes that same info to
 * OnReadFinished, and then OnLoadFinished runs on the returned object. The static helpers store
 * and read named values. Collections are stored as arrays, and the readers fall back to an empty
 * collection or a caller-supplied default when an entry cannot be read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Because the class is Serializable and implements ISerializable, the formatter writes only what
/// GetObjectData adds and rebuilds objects through the (info, ctxt) constructor. Constructors are
/// not inherited, so each concrete subclass needs its own such constructor that chains to this one.
/// </summary>
[ Serializable ]
public class SaveData : ISerializable, IDeserializationCallback
{
    /// <summary>
    /// Default file save path ( can be a directory or file )
    /// </summary>
    public static string currentFilePath = "SaveData.sav";
    /// <summary>
    /// Holds the deserialization info from the constructor until OnDeserialization runs, because
    /// that later callback receives no SerializationInfo of its own.
    /// </summary>
    protected SerializationInfo siSaved = null;
    /// <summary>
    /// Required by the new() constraint in LoadFromFile, which builds default instances with it
    /// before any file is read.
    /// </summary>
    public SaveData()
    {
        
    }

    /// <summary>
    /// Deserialization Constructor
    /// </summary>
    /// <param name="info">Information about the serialization/deserialization</param>
    /// <param name="ctxt">context of the object to be deserialized</param>
    public SaveData(SerializationInfo info, StreamingContext ctxt)
    {
        siSaved = info;
        // Runs while the formatter is still building the graph, so objects referenced from info
        // may not be fully deserialized yet. Work that needs the complete graph belongs in
        // OnReadFinished.
        OnReadSave(info, ctxt);
    }

    /// <summary>
    /// This method gets called when the object is serialized by the SerializationFormatter class internaly called by the IFormatter
    /// </summary>
    /// <param name="info">Information about the serialization/deserialization</param>
    /// <param name="ctxt">context of the object to be serialized</param>
    public void GetObjectData( SerializationInfo info, StreamingContext ctxt )
    {
        OnWriteSave(info, ctxt);
    }

    /// <summary>
    /// This method gets called when the object is completely deserialized by the IFormatter
    /// </summary>
    /// <param name="oSender">This object is not set unless this object was serialize with the objects that refer to this object
    /// For more info about this feature check out : http://msdn2.microsoft.com/en-us/library/system.runtime.serialization.iobjectreference.aspx
    /// </param>
    public virtual void OnDeserialization(object oSender)
    {
        // siSaved is null for instances built with the parameterless constructor, so
        // OnReadFinished only runs for deserialized objects.
        if (siSaved != null)
        {
            OnReadFinished(siSaved);
            // Clearing the field makes OnReadFinished run at most once per deserialized object.
            siSaved = null;
        }
    }
    /// <summary>
    /// LoadFromFile calls this on a fresh instance when the file is missing or cannot be
    /// deserialized, just before writing that instance to disk, so it should set every default
    /// value.
    /// </summary>
    public virtual void InitSave()
    {

    }
    /// <summary>
    /// Subclasses read their fields here with the Unserialize helpers, using the same names they
    /// pass to the Serialize helpers in OnWriteSave.
    /// </summary>
    protected virtual void OnReadSave( SerializationInfo info, StreamingContext ctxt)
    {

    }

    protected virtual void OnWriteSave( SerializationInfo info, StreamingContext ctxt)
    { 
    
    }

    public virtual void OnReadFinished( SerializationInfo info)
    { 
    
    }

    /// <summary>
    /// LoadFromFile calls this on the freshly constructed instance, not on the deserialized object
    /// that replaces it.
    /// </summary>
    public virtual void OnLoadStarted()
    { 
    
    }

    public virtual void OnSaveStarted()
    {

    }

    public virtual void OnLoadFinished()
    {

    }

    public virtual void OnSaveFinished()
    {

    }

    /// <summary>
    /// Helper array save function
    /// </summary>
    /// <typeparam name="T">Data Type</typeparam>
    /// <param name="name">variable name</param>
    /// <param name="data">data to be stored</param>
    /// <param name="info">SerializationInfo obj</param>
    public static void SerializeArray<T>(string name, T[] data, SerializationInfo info)
    {
        // The whole array is stored as one value. It is read back by UnserializeArray, which has
        // no catch, so a missing name there throws.
        info.AddValue(CipherString(name), data);
    }

    /// <summary>
    /// Helper array load function
    /// </summary>
    /// <typeparam name="T">Data Type</typeparam>
    /// <param name="name">variable name</param>
    /// <param name="info">SerializationInfo obj</param>
    /// <returns></returns>
    public static T[] UnserializeArray<T>(string name, SerializationInfo info)
    {
        // Unlike the other readers, this one lets a missing or mismatched entry throw out to the
        // caller.
        return (T[])info.GetValue(CipherString(name), typeof(T[]));
    }

    /// <summary>
    /// Helper Dictionary save function
    /// </summary>
    /// <typeparam name="K">key data type</typeparam>
    /// <typeparam name="T">value data type</typeparam>
    /// <param name="name">variable name</param>
    /// <param name="dict">Dictionary</param>
    /// <param name="info">SerializationInfo obj</param>
    public static void SerializeDict<K, T>(string name, Dictionary<K,T> dict, SerializationInfo info)
    {
        // A Dictionary's Keys and Values enumerate in matching order, so index i of the two arrays
        // forms one pair. For example, name "inv" is stored as entries "inv_k" and "inv_v".
        List<K> keys = new List<K>(dict.Keys);
        List<T> values = new List<T>(dict.Values);

        info.AddValue(CipherString(name + "_k"), keys.ToArray());
        info.AddValue(CipherString(name + "_v"), values.ToArray());
    }

    /// <summary>
    /// Helper Dictionary load function
    /// </summary>
    /// <typeparam name="K">key data type</typeparam>
    /// <typeparam name="T">value data type</typeparam>
    /// <param name="name">variable name</param>
    /// <param name="info">info SerializationInfo obj</param>
    /// <returns></returns>
    public static Dictionary<K, T> UnserializeDict<K, T>(string name, SerializationInfo info)
    {
        K[] keys = null;
        T[] values = null;
        try
        {
            keys = (K[])info.GetValue(CipherString(name + "_k"), typeof(K[]));
            values = (T[])info.GetValue(CipherString(name + "_v"), typeof(T[]));
        }
        catch
        {
            // If either of the two entries cannot be read, the caller gets an empty dictionary
            // instead of an exception.
            return new Dictionary<K, T>(0);
        }

        Dictionary<K, T> rval = new Dictionary<K, T>(values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            // Pairs are rebuilt by index from the two parallel arrays. Add throws if the stored
            // keys contain a duplicate.
            rval.Add(keys[i], values[i]);
        }

        return rval;
    }

    /// <summary>
    /// Helper List save function
    /// </summary>
    /// <typeparam name="T">List Data Type</typeparam>
    /// <param name="name">variable name</param>
    /// <param name="list">List</param>
    /// <param name="info">SerializationInfo obj</param>
    public static void SerializeList<T>(string name, List<T> list, SerializationInfo info)
    {
        // The list is stored as a plain T[], the same form SerializeArray writes.
        info.AddValue(CipherString(name), list.ToArray());
    }

    /// <summary>
    /// Helper List load function
    /// </summary>
    /// <typeparam name="T">List Data Type</typeparam>
    /// <param name="name">variable name</param>
    /// <param name="info">SerializationInfo obj</param>
    /// <returns></returns>
    public static List<T> UnserializeList<T>(string name, SerializationInfo info)
    {
        T[] data = null;
        try
        {
            data = (T[])info.GetValue(CipherString(name), typeof(T[]));
        }catch
        {
            // A missing or unreadable entry yields an empty list.
            return new List<T>(0);
        }

        List<T> rval = new List<T>(data.Length);
        foreach( T val in data )
        {
            rval.Add(val);
        }

        return rval;
    }

    /// <summary>
    /// Helper Hashtable save function
    /// </summary>
    /// <param name="name">variable name</param>
    /// <param name="hash">Hashtable</param>
    /// <param name="info">SerializationInfo obj</param>
    public static void SerializeHash(string name, Hashtable hash, SerializationInfo info)
    {
        // A Hashtable's Keys and Values collections enumerate in corresponding order, so the two
        // loops below fill parallel arrays whose entries at the same index form one pair.
        int count = hash.Count;
        object[] keys = new object[count];
        object[] vals = new object[count];

        int i = 0;
        foreach ( object k in hash.Keys )
        {
            keys[i] = k;
            ++i;
        }

        i = 0;
        foreach ( object v in hash.Values )
        {
            vals[i] = v;
            ++i;
        }

        info.AddValue(CipherString(name + "_k"), keys);
        info.AddValue(CipherString(name + "_v"), vals);
    }

    /// <summary>
    /// Helper Hashtable load function
    /// </summary>
    /// <param name="name">variable name</param>
    /// <param name="info">SerializationInfo obj</param>
    /// <returns></returns>
    public static Hashtable UnserializeHash(string name, SerializationInfo info)
    {
        object[] keys = null;
        object[] values = null;
        try
        {
            // Both arrays are object[], so each key and value keeps its own runtime type and must
            // itself be serializable.
            keys = (object[])info.GetValue(CipherString(name + "_k"), typeof(object[]));
            values = (object[])info.GetValue(CipherString(name + "_v"), typeof(object[]));
        }
        catch
        {
            // If either entry cannot be read, an empty Hashtable is returned.
            return new Hashtable(0);
        }

        Hashtable rval = new Hashtable(keys.Length);
        for ( int i = 0; i < keys.Length; ++i )
        {
            rval.Add(keys[i], values[i]);
        }

        return rval;
    }

    /// <summary>
    /// Save the object to a file determined by current file path
    /// </summary>
    /// <param name="data">object to be serialized ( saved )</param>
    public static void SaveToFile(SaveData data)
    {
        SaveToFile(data, currentFilePath);
    }

    /// <summary>
    /// Save the object to a file
    /// </summary>
    /// <param name="data">object to be serialized ( saved )</param>
    /// <param name="filePath">path to save the file in persistent data path</param>
    public static void SaveToFile(SaveData data, string filePath)
    {
        // Takes the directory part of the full path, so a nested path such as "saves/slot1.sav"
        // creates persistentDataPath/saves before the file is opened.
        string dpath = Path.GetDirectoryName(Application.persistentDataPath + "/" + filePath);

        //Checking if path exists.
        if (!Directory.Exists(dpath))
        {
            Directory.CreateDirectory(dpath);
        }

        data.OnSaveStarted();

        // FileMode.Create truncates any existing file, so the previous save is replaced in full.
        using (Stream stream = File.Open(Application.persistentDataPath + "/" + filePath, FileMode.Create))
        {
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Binder = new VersionDeserializationBinder(); 
            bformatter.Serialize(stream, data);
        }

        // Runs only if Serialize returned without throwing, because an exception leaves this
        // method before this line.
        data.OnSaveFinished();
    }

    /// <summary>
    /// Load the object from the file determined by current file path
    /// </summary>
    /// <typeparam name="T">The object type to be loaded</typeparam>
    /// <returns>The loaded object</returns>
    public static T LoadFromFile<T>() where T : SaveData, new()
    {
        return LoadFromFile<T>(currentFilePath);
    }

    /// <summary>
    /// Load the object from the file
    /// </summary>
    /// <typeparam name="T">The object type to be loaded</typeparam>
    /// <param name="filePath">the file path of the file to be loaded</param>
    /// <returns>The loaded object</returns>
    public static T LoadFromFile<T>(string filePath) where T : SaveData, new()
    {
        T data = new T();
        // A missing file gets default values and is written first, so the open below always finds
        // a file.
        if (!File.Exists(Application.persistentDataPath + "/" + filePath))
        {
            data.InitSave();
            SaveToFile(data, filePath);
        }
        data.OnLoadStarted();

        // Opens the file in read-only sharing terms of FileMode.Open, which requires the file to
        // exist; the block above guarantees that.
        Stream stream = File.Open(Application.persistentDataPath + "/" + filePath, FileMode.Open);
        BinaryFormatter bformatter = new BinaryFormatter();
        bformatter.Binder = new VersionDeserializationBinder(); 

        try
        {
            // Deserialize returns a new object built through the deserialization constructor,
            // replacing the instance created above. The cast throws if the file holds a different
            // type, and the catch below handles that.
            data = (T)bformatter.Deserialize(stream);
            stream.Close();
        }
        catch
        { 
            //failed .. corrupted file
            Debug.LogWarning("Failed To Load Save");
            // On any deserialization failure the stream is closed, a default instance is built and
            // the unreadable file is overwritten with it.
            stream.Close();
            data = new T();
            data.InitSave();
            SaveToFile(data, filePath);
        }

        // Runs on whichever object is returned, either the deserialized one or the freshly
        // initialized default.
        data.OnLoadFinished();

        return data;
    }

    /// <summary>
    /// Deletes save file determined by current file path
    /// </summary>
    public static void DeleteSave()
    {
        DeleteSave(currentFilePath);
    }

    /// <summary>
    /// Deletes save file
    /// </summary>
    /// <param name="filePath">the file path of the save file</param>
    public static void DeleteSave( string filePath )
    {
        // Deleting a save that does not exist does nothing.
        if (File.Exists(Application.persistentDataPath + "/" + filePath))
        {
            File.Delete(Application.persistentDataPath + "/" + filePath);
        }
    }

    public static string UnCipherString( string valueName )
    {
        return valueName;
    }

    public static string CipherString(string valueName)
    {
        return valueName;
    }

    /// <summary>
    /// Every name passes through CipherString on both write and read, so the two sides look up
    /// matching keys.
    /// </summary>
    public static void Serialize( SerializationInfo info, string valueName, int value )
    {
        info.AddValue(CipherString(valueName), value);
    }

    /// <summary>
    /// The overload is chosen by the type of defaultValue. For example, Unserialize(info, "score",
    /// 0) picks this int version. The default is returned whenever GetValue throws, such as when
    /// the name is absent.
    /// </summary>
    public static int Unserialize(SerializationInfo info, string valueName, int defaultValue )
    {
        try
        {
            return (int)info.GetValue(CipherString(valueName), typeof(int));
        }
        catch
        {
            return defaultValue;
        }
    }

    public static void Serialize(SerializationInfo info, string valueName, bool value)
    {
        info.AddValue(CipherString(valueName), value);
    }

    public static bool Unserialize(SerializationInfo info, string valueName, bool defaultValue)
    {
        try
        {
            return (bool)info.GetValue(CipherString(valueName), typeof(bool));
        }
        catch
        {
            return defaultValue;
        }
    }
    
    public static void Serialize(SerializationInfo info, string valueName, uint value)
    {
        info.AddValue(CipherString(valueName), value);
    }

    public static uint Unserialize(SerializationInfo info, string valueName, uint defaultValue)
    {
        try
        {
            return (uint)info.GetValue(CipherString(valueName), typeof(uint));
        }
        catch
        {
            return defaultValue;
        }
    }

    public static void Serialize(SerializationInfo info, string valueName, string value)
    {
        string encipheredName = CipherString(valueName);
        // The string value also passes through CipherString and is reversed by UnCipherString on
        // read, so those two methods must remain inverses of each other.
        info.AddValue(encipheredName, CipherString(value));
    }

    public static string Unserialize(SerializationInfo info, string valueName, string defaultValue)
    {
        try
        {
            string encipheredName = CipherString(valueName);
            return UnCipherString((string)info.GetValue(encipheredName, typeof(string)));
        }
        catch
        {
            return defaultValue;
        }
    }


    public static void Serialize(SerializationInfo info, string valueName, float value)
    {
        info.AddValue(CipherString(valueName), value);
    }

    public static float Unserialize(SerializationInfo info, string valueName, float defaultValue)
    {
        try
        {
            return (float)info.GetValue(CipherString(valueName), typeof(float));
        }
        catch
        {
            return defaultValue;
        }
    }


    /// <summary>
    /// For int, bool, uint, string and float arguments, overload resolution picks the non-generic
    /// versions above. Every other type comes here.
    /// </summary>
    public static void Serialize<T>(SerializationInfo info, string valueName, T value)
    {
        info.AddValue(CipherString(valueName), value);
    }

    public static T Unserialize<T>(SerializationInfo info, string valueName, T defaultValue)
    {
        try
        {
            // The default is returned if the entry is absent or GetValue cannot produce a T.
            return (T)info.GetValue(CipherString(valueName), typeof(T));
        }
        catch
        {
            return defaultValue;
        }
    }
}


/// <summary>
/// Used by both SaveToFile and LoadFromFile so that deserialization resolves saved type names
/// against the assembly that contains this binder.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
    /// <summary>
    /// forces the current assembly to be used when deserializing the object
    /// Normaly Deserialize() uses the last assembly used to serialize the objects, 
    /// this is why you must force it as the current one.
    /// </summary>
    /// <param name="assemblyName">the last assembly name used to serialize the object</param>
    /// <param name="typeName">the typename of the object deserialized</param>
    /// <returns></returns>
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Returning null when either name is empty leaves type resolution to the formatter's own
        // lookup.
        if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
        {
            Type typeToDeserialize = null;
            // force the current assembly
            assemblyName = Assembly.GetExecutingAssembly().FullName;
            // Retrieve the type object and return it for deserialization
            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
            // Type.GetType returns null if no such type exists in that assembly.
            return typeToDeserialize;
        }
        return null;
    }
}
