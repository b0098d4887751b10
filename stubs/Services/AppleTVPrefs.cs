// Stand-in for the iCloud key-value store (tvOS/iOS prefs synced to the cloud): kept in the local
// file cloud_prefs.json in the data folder, written on Synchronize and on every Set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class AppleTVPrefs
{
    static Dictionary<string, int> ints;
    static string loadedPath;

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "cloud_prefs.json"); }
    }

    static Dictionary<string, int> Values
    {
        get
        {
            // The data folder can change between runs in one process (tests), so the file is
            // read again when it does.
            if (ints == null || loadedPath != FilePath)
            {
                loadedPath = FilePath;
                ints = new Dictionary<string, int>();
                if (File.Exists(loadedPath))
                {
                    ints = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(loadedPath)) ?? ints;
                }
            }
            return ints;
        }
    }

    public static int GetInt(string key)
    {
        int v;
        return Values.TryGetValue(key, out v) ? v : 0;
    }

    public static void SetInt(string key, int value)
    {
        Values[key] = value;
        Synchronize();
    }

    public static void Synchronize()
    {
        Dictionary<string, int> v = Values;
        Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
        File.WriteAllText(loadedPath, JsonSerializer.Serialize(v));
    }
}
