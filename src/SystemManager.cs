using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Files and folders for SaveHandler; paths are relative to Application.persistentDataPath.
/// Objects are stored as JSON of all their instance fields, public or private, with the concrete
/// type wherever it differs from the declared one. So, as with a binary formatter, polymorphic
/// lists, HashSets, nullables and classes without a parameterless constructor round-trip.
/// </summary>
public static class SystemManager
{
    private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ContractResolver = new AllFieldsContractResolver()
    };

    private static string GetFullPath(string path) => Path.Combine(Application.persistentDataPath, path);

    public static string GetClassName<T>() => typeof(T).Name;

    /// <summary>
    /// False when the file cannot be written.
    /// </summary>
    public static bool Save(string path, object data)
    {
        try
        {
            string fullPath = GetFullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            // Declared as object, so the root carries its type and Load needs no type.
            File.WriteAllText(fullPath, JsonConvert.SerializeObject(data, typeof(object), jsonSettings));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Speichern fehlgeschlagen: " + path + "\n" + e);
            return false;
        }
    }

    /// <summary>
    /// False when the file is missing or unreadable; data is then null.
    /// </summary>
    public static bool Load(string path, out object data)
    {
        data = null;
        string fullPath = GetFullPath(path);
        if (!File.Exists(fullPath))
            return false;

        try
        {
            data = JsonConvert.DeserializeObject<object>(File.ReadAllText(fullPath), jsonSettings);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Laden fehlgeschlagen: " + path + "\n" + e);
            data = null;
        }
        return data != null;
    }

    public static bool FolderExists(string path) => Directory.Exists(GetFullPath(path));

    /// <summary>
    /// Names only, not paths; empty when the folder does not exist.
    /// </summary>
    public static string[] GetFolderNamesInFolder(string path)
    {
        string fullPath = GetFullPath(path);
        if (!Directory.Exists(fullPath))
            return new string[0];

        return Directory.GetDirectories(fullPath).Select(Path.GetFileName).ToArray();
    }

    public static void DeleteFileOrFolder(string path)
    {
        string fullPath = GetFullPath(path);
        if (Directory.Exists(fullPath))
            Directory.Delete(fullPath, true);
        else if (File.Exists(fullPath))
            File.Delete(fullPath);
    }

    /// <summary>
    /// Opens the folder in the system's file browser; a failure is only logged.
    /// </summary>
    public static void OpenPath(string path)
    {
        try
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo(GetFullPath(path)) { UseShellExecute = true };
            System.Diagnostics.Process.Start(startInfo)?.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogWarning("Ordner konnte nicht geoeffnet werden: " + path + "\n" + e);
        }
    }

    /// <summary>
    /// Serializes every instance field of the whole class chain (except [NonSerialized]) and no
    /// properties. Classes without a public parameterless constructor are created without running
    /// a constructor; their fields then all come from the file.
    /// </summary>
    private class AllFieldsContractResolver : DefaultContractResolver
    {
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(Type.EmptyTypes) == null)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = new List<JsonProperty>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;

                    JsonProperty property = CreateProperty(field, memberSerialization);
                    property.ValueProvider = new ReflectionValueProvider(field);
                    property.Readable = true;
                    property.Writable = true;
                    properties.Add(property);
                }
            }
            return properties;
        }
    }
}
