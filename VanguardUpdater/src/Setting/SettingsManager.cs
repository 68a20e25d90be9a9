/*
 * Loads settings from Settings.json in the current working directory. If the file doesn't exist, a
 * file of defaults is written first, and the settings are then always read back from the file.
 */
using Newtonsoft.Json;

namespace Setting
{
    public static class SettingsManager
    {
        public static Settings Settings { get; set; }


        public static void Init()
        {
            if (!File.Exists("./Settings.json"))
            {
                Settings = new Settings();
                File.WriteAllText("./Settings.json", JsonConvert.SerializeObject(Settings, Formatting.Indented));
            }

            Settings = JsonConvert.DeserializeObject<Settings>(File.ReadAllText("./Settings.json"));
        }
    }
}
