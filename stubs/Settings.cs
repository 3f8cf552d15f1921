// Stand-in for the maker's UC framework (not rebuilt): FileName and the JSON settings file do real work.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UC.Common.Extensions;
using UC.Common.IO;

namespace UC.Common.IO
{
    public class FileName
    {
        private readonly string _folder;
        private readonly string _key;

        public FileName(string folder, string key = "")
        {
            _folder = folder;
            _key = key;
        }

        public static string AppDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Integrator");

        public static FileName AppData => new FileName(AppDataPath);

        public static FileName Temp => new FileName(Path.Combine(Path.GetTempPath(), "Integrator"));

        public static FileName ProgramData => new FileName(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Integrator"));

        public static FileName FromPathString(string path)
        {
            return new FileName(Path.GetDirectoryName(path), Path.GetFileName(path));
        }

        public FileName ChangeKey(string key)
        {
            return new FileName(_folder, key);
        }

        public string ToPathString()
        {
            return Path.Combine(_folder, _key);
        }

        public FileInfo ToFileInfo()
        {
            return new FileInfo(ToPathString());
        }

        public string ReadAllTextIfExists()
        {
            var path = ToPathString();
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}

namespace UC.Common.Preferences
{
    public interface IPreferences
    {
        T Get<T>(string key, T defaultValue);
    }

    public static class Preferences
    {
        private static IPreferences _preferences;

        public static void Initialize(IPreferences preferences)
        {
            _preferences = preferences;
        }

        public static T Get<T>(string key, T defaultValue)
        {
            return _preferences.Get(key, defaultValue);
        }
    }

    public class JsonFilePreferences : IPreferences
    {
        private readonly JObject _values;

        public JsonFilePreferences(FileName fileName)
        {
            var content = fileName.ReadAllTextIfExists();
            _values = content.IsNullOrEmpty() ? new JObject() : JObject.Parse(content);
        }

        public T Get<T>(string key, T defaultValue)
        {
            var value = _values[key];
            return value == null ? defaultValue : value.ToObject<T>();
        }
    }
}
