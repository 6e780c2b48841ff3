// Stand-in for the Parse cloud SDK: a local JSON file plays the server's part.
// The file path comes from GAME_CLOUD_FILE (default game-cloud.json in the current directory)
// and is read again at every operation. Layout: { "ClassName": [ { "objectId": "...", field: value, ... } ] }.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        private readonly string className;
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        private string objectId;

        public ParseObject(string className)
        {
            this.className = className;
        }

        public object this[string key]
        {
            get { lock (CloudFile.Sync) { return fields[key]; } }
            set { lock (CloudFile.Sync) { fields[key] = value; } }
        }

        public bool ContainsKey(string key)
        {
            lock (CloudFile.Sync) { return fields.ContainsKey(key); }
        }

        // Gives the object an id the first time, then writes its fields into the store.
        public Task SaveAsync()
        {
            lock (CloudFile.Sync)
            {
                if (objectId == null)
                {
                    // The SDK gets the id from the server. Here it is made locally from the first
                    // ten hex digits of a new GUID.
                    objectId = Guid.NewGuid().ToString("N").Substring(0, 10);
                }
                Dictionary<string, List<Dictionary<string, object>>> store = CloudFile.Load();
                if (!store.TryGetValue(className, out List<Dictionary<string, object>> records))
                {
                    records = new List<Dictionary<string, object>>();
                    store[className] = records;
                }
                var record = new Dictionary<string, object>(fields);
                record["objectId"] = objectId;
                int index = records.FindIndex(r => r.TryGetValue("objectId", out object id) && Equals(id, objectId));
                if (index >= 0)
                {
                    records[index] = record;
                }
                else
                {
                    records.Add(record);
                }
                CloudFile.Write(store);
            }
            // The write is already finished when the task is returned. The SDK's task completes
            // only after the server answers.
            return Task.CompletedTask;
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className, new List<KeyValuePair<string, object>>());
        }

        internal static ParseObject FromRecord(string className, Dictionary<string, object> record)
        {
            var obj = new ParseObject(className);
            foreach (KeyValuePair<string, object> pair in record)
            {
                if (pair.Key == "objectId")
                {
                    obj.objectId = pair.Value as string;
                }
                else
                {
                    obj.fields[pair.Key] = pair.Value;
                }
            }
            return obj;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string className;
        private readonly List<KeyValuePair<string, object>> conditions;

        internal ParseQuery(string className, List<KeyValuePair<string, object>> conditions)
        {
            this.className = className;
            this.conditions = conditions;
        }

        // Returns a new query with this condition added to the earlier ones.
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            var more = new List<KeyValuePair<string, object>>(conditions);
            more.Add(new KeyValuePair<string, object>(key, value));
            return new ParseQuery<T>(className, more);
        }

        /// <summary>
        /// Reads and filters the whole file at once and returns an already finished task. The SDK
        /// sends the query to the server instead.
        /// </summary>
        public Task<IEnumerable<T>> FindAsync()
        {
            var found = new List<T>();
            lock (CloudFile.Sync)
            {
                Dictionary<string, List<Dictionary<string, object>>> store = CloudFile.Load();
                if (store.TryGetValue(className, out List<Dictionary<string, object>> records))
                {
                    foreach (Dictionary<string, object> record in records)
                    {
                        if (conditions.All(c => record.TryGetValue(c.Key, out object v) && CloudFile.SameValue(v, c.Value)))
                        {
                            found.Add((T)ParseObject.FromRecord(className, record));
                        }
                    }
                }
            }
            return Task.FromResult<IEnumerable<T>>(found);
        }
    }

    internal static class CloudFile
    {
        internal static readonly object Sync = new object();

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_CLOUD_FILE");
                return string.IsNullOrEmpty(path) ? "game-cloud.json" : path;
            }
        }

        internal static Dictionary<string, List<Dictionary<string, object>>> Load()
        {
            var store = new Dictionary<string, List<Dictionary<string, object>>>();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return store;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty cls in doc.RootElement.EnumerateObject())
                {
                    var records = new List<Dictionary<string, object>>();
                    foreach (JsonElement item in cls.Value.EnumerateArray())
                    {
                        var record = new Dictionary<string, object>();
                        foreach (JsonProperty field in item.EnumerateObject())
                        {
                            record[field.Name] = ToValue(field.Value);
                        }
                        records.Add(record);
                    }
                    store[cls.Name] = records;
                }
            }
            return store;
        }

        internal static void Write(Dictionary<string, List<Dictionary<string, object>>> store)
        {
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            // Each save rewrites the whole file with every class in it. Nothing is sent over the
            // network, unlike the SDK.
            File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }

        // JSON numbers become int when integral (long if too big for int), otherwise float.
        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return i;
                    if (e.TryGetInt64(out long l)) return l;
                    return (float)e.GetDouble();
                default: return null;
            }
        }

        internal static bool SameValue(object stored, object wanted)
        {
            if (IsNumber(stored) && IsNumber(wanted))
            {
                double a = Convert.ToDouble(stored);
                double b = Convert.ToDouble(wanted);
                return a == b || (float)a == (float)b;
            }
            return Equals(stored, wanted);
        }

        private static bool IsNumber(object v)
        {
            return v is int || v is long || v is float || v is double || v is short || v is byte || v is decimal;
        }
    }
}
