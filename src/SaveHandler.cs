/*
 * Saves and loads SaveData subclasses as two redundant copies, 1 and 2, in a folder
 * SaveData/<class name>/<fileName>. SaveMain writes copy 1 then copy 2, stamping saveTime before
 * each write. LoadMain reads both copies and prefers the newer, and if only one can be read it
 * rewrites both from that one. The remaining methods build the same folder path for existence
 * checks, listing, deletion and opening.
 */
using System;
using UnityEngine;

public class SaveHandler
{
    private static string suffix = ".prismatic";

    private static string GeneratePath<T>(string fileName)where T : SaveData, new()
    {
        string dataType = SystemManager.GetClassName<T>();
        
        
        string totalPath = "SaveData/" + dataType;
        
        if(fileName.Length > 0)
        {
            // An empty name yields the class folder itself, which GetSaveFileNames lists to find
            // save names.
            totalPath += "/" + fileName;
        }
        
        return totalPath;
    }
    
    private static string GeneratePathTotal<T>(string fileName, int idx) where T : SaveData, new()
    {
        // E.g. if GetClassName<T> returns "Game", fileName "slot1" and idx 2 give
        // "SaveData/Game/slot1/2.prismatic".
        return GeneratePath<T>(fileName) + "/" + idx + suffix;
    }

    public static SaveData CreateNewGame<T>(string fileName) where T : SaveData, new()
    {
        Debug.Log("Neues Spiel wird erstellt");
        // Nothing is written here; the game exists on disk only after SaveMain.
        T ret = new T();
        ret.saveFileName = fileName;
        return ret;
    }

    public static SaveData LoadMain<T>(string fileName) where T : SaveData,new()
    {
        SaveData saveData1 = null;
        SaveData saveData2 = null;
        
        // A loaded object that is not a T makes this cast throw InvalidCastException.
        if(SystemManager.Load(GeneratePathTotal<T>(fileName, 1), out object sd1)) saveData1 = (T)sd1;
        if(SystemManager.Load(GeneratePathTotal<T>(fileName, 2), out object sd2)) saveData2 = (T)sd2;
        
        if(saveData1 != null && saveData2 != null)
        {
            saveData1.saveFileName = fileName; 
            saveData2.saveFileName = fileName; 
            
            // Equal times pick copy 2, and a normal save stamps copy 2 last.
            if(saveData1.saveTime > saveData2.saveTime)
            {
                Debug.Log("Seltsamerweise wurde Datei 1 spaeter gespeichert");
                return saveData1;
            }
            else
            {
                return saveData2;
            }
        }
        else if(saveData1 != null)
        {
            Debug.Log("Datei 2 ist beschaedigt");
            // Rewriting both copies from the survivor restores the pair; SaveMain also stamps a
            // new saveTime on the object returned here.
            SaveMain<T>(fileName, saveData1 as T, 0, 1);
            return saveData1;
        }
        else if(saveData2 != null)
        {
            Debug.Log("Datei 1 ist beschaedigt");
            SaveMain<T>(fileName, saveData2 as T, 0, 1);
            return saveData2;
        }

        Debug.Log("Das Laden war nicht erfolgreich!!!");
        return null;
    }

    /// <summary>
    /// Writes copy 1 and then copy 2. A failed write restarts at copy 1 with the next attempt, and
    /// after attempts 0, 1 and 2 it throws. Every call stamps saveTime anew, so copy 2 never
    /// carries an earlier time than copy 1.
    /// </summary>
    public static void SaveMain<T>(string fileName, T saveData, int attempt = 0, int dataIndex = 1) where T : SaveData,new()
    {
        float measureTime1 = Time.realtimeSinceStartup;
        
        const int maxAttempts = 2;

        if (attempt > maxAttempts)
        {
            throw new InvalidOperationException("Das Speichern war nicht erfolgreich!!! Stelle sicher, dass alle Klassen mit [System.Serializable] markiert sind");
        }

        // Stamped before each write, so copy 2 is never older than copy 1 and LoadMain picks copy 2.
        saveData.saveTime = Get.Time.GetTimeSince2000inMiliSeconds(0);

        if(SystemManager.Save(GeneratePathTotal<T>(fileName, dataIndex), saveData))
        {
            if (dataIndex == 2)
            {
                // The start time is taken per call, so the logged time covers only the final
                // copy-2 write.
                float measureTime2 = Time.realtimeSinceStartup;
                Debug.Log("Erfolgreich gespeichert: " + ((measureTime2 - measureTime1) * 1000f) + " ms");
                return;
            }

            SaveMain<T>(fileName, saveData, attempt, dataIndex + 1);
            return;
        }

        SaveMain<T>(fileName, saveData, attempt + 1, 1);
    }

    public static bool DoesSaveFileExist<T>(string name) where T : SaveData,new()
    {
        // Checks the save's folder path rather than either copy file.
        return SystemManager.FolderExists(GeneratePath<T>(name));
    }
    
    public static string[] GetSaveFileNames<T>()  where T : SaveData, new()
    {
        string path = GeneratePath<T>("");
        return SystemManager.GetFolderNamesInFolder(path);
    }

    public static void Delete<T>(string name) where T : SaveData, new()
    {
        Debug.Log(GeneratePath<T>(name));
        // Passes the folder path, the one holding both copies.
        SystemManager.DeleteFileOrFolder(GeneratePath<T>(name));
    }

    public static void OpenSavePath<T>(string name) where T : SaveData, new()
    {
        SystemManager.OpenPath(GeneratePath<T>(name));
    }
}
