// Stand-in for the remote configuration services and the plugin's local parameters: every value
// is read from the local file Resources/Settings.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class SettingsFile
{
    static Dictionary<string, Dictionary<string, string>> sections;

    /// <summary>
    /// Value of key in section ("remote", "local" or "inapp"), or null when the file has none.
    /// </summary>
    public static string Get(string section, string key)
    {
        if (sections == null)
        {
            Load();
        }
        Dictionary<string, string> values;
        string value;
        if (key != null && sections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
        {
            return value;
        }
        return null;
    }

    static void Load()
    {
        sections = new Dictionary<string, Dictionary<string, string>>();
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Settings.json");
        if (!File.Exists(path))
        {
            Console.Error.WriteLine("[settings] no " + path);
            return;
        }
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
        {
            foreach (JsonProperty section in doc.RootElement.EnumerateObject())
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (JsonProperty p in section.Value.EnumerateObject())
                {
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                }
                sections[section.Name] = values;
            }
        }
    }
}
