// Stand-in for Microsoft.WindowsAzure.MobileServices.SQLiteStore.MobileServiceSQLiteStore: one SQLite file in the phone's data folder (GARSANIA_DATA), a table per defined class, each row its JSON keyed by its id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Microsoft.WindowsAzure.MobileServices.SQLiteStore
{
    /// <summary>
    /// Each row is kept whole as JSON text under its id, where the real store gives a table one
    /// column per item property.
    /// </summary>
    public class MobileServiceSQLiteStore
    {
        readonly object gate = new object();
        readonly HashSet<string> tableNames = new HashSet<string>();
        SQLiteConnection connection;

        // A relative path is taken inside the phone's data folder, as the phone takes it inside
        // the app's local data folder.
        public MobileServiceSQLiteStore(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("A file name is needed.", nameof(fileName));
            }
            FilePath = Path.IsPathRooted(fileName) ? fileName : Path.Combine(DataFolder(), fileName);
        }

        internal string FilePath { get; }

        // Tables must be defined before the sync context is initialized with this store.
        public void DefineTable<T>()
        {
            lock (gate)
            {
                if (connection != null)
                {
                    throw new InvalidOperationException("Tables must be defined before the store is initialized.");
                }
                // The table is named by the class name alone, while the real store resolves the
                // name through its contract resolver, which also honors a DataTable attribute.
                tableNames.Add(typeof(T).Name);
            }
        }

        internal void Initialize()
        {
            lock (gate)
            {
                if (connection != null)
                {
                    return;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                connection = new SQLiteConnection(FilePath);
                foreach (var name in tableNames)
                {
                    connection.Execute("CREATE TABLE IF NOT EXISTS " + Quote(name) + " (id TEXT PRIMARY KEY NOT NULL, json TEXT NOT NULL)");
                }
            }
        }

        internal IEnumerable<T> ReadAll<T>(string tableName)
        {
            lock (gate)
            {
                var rows = Connection(tableName).Query<StoredRow>("SELECT id AS Id, json AS Json FROM " + Quote(tableName) + " ORDER BY rowid");
                return rows.Select(row => JsonConvert.DeserializeObject<T>(row.Json)).ToList();
            }
        }

        internal void Insert(string tableName, object item)
        {
            lock (gate)
            {
                var connection = Connection(tableName);
                var json = ToJson(item);
                var id = IdOf(json);
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    SetId(json, id);
                    JsonConvert.PopulateObject(new JObject { { IdName(json), id } }.ToString(), item);
                }
                if (connection.ExecuteScalar<int>("SELECT COUNT(*) FROM " + Quote(tableName) + " WHERE id = ?", id) > 0)
                {
                    throw new MobileServiceInvalidOperationException("Insert failed: an item with id '" + id + "' is already in table '" + tableName + "' (conflict).");
                }
                connection.Execute("INSERT INTO " + Quote(tableName) + " (id, json) VALUES (?, ?)", id, json.ToString(Formatting.None));
            }
        }

        internal void Update(string tableName, object item)
        {
            lock (gate)
            {
                var connection = Connection(tableName);
                var json = ToJson(item);
                var id = IdOf(json);
                if (string.IsNullOrEmpty(id))
                {
                    throw new ArgumentException("The item has no id to update.", nameof(item));
                }
                var text = json.ToString(Formatting.None);
                if (connection.Execute("UPDATE " + Quote(tableName) + " SET json = ? WHERE id = ?", text, id) == 0)
                {
                    connection.Execute("INSERT INTO " + Quote(tableName) + " (id, json) VALUES (?, ?)", id, text);
                }
            }
        }

        internal void Delete(string tableName, object item)
        {
            lock (gate)
            {
                var connection = Connection(tableName);
                var id = IdOf(ToJson(item));
                if (string.IsNullOrEmpty(id))
                {
                    throw new ArgumentException("The item has no id to delete.", nameof(item));
                }
                connection.Execute("DELETE FROM " + Quote(tableName) + " WHERE id = ?", id);
            }
        }

        SQLiteConnection Connection(string tableName)
        {
            if (connection == null)
            {
                throw new InvalidOperationException("The store is not initialized.");
            }
            if (!tableNames.Contains(tableName))
            {
                throw new InvalidOperationException("Table '" + tableName + "' is not defined.");
            }
            return connection;
        }

        static JObject ToJson(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            return JObject.FromObject(item);
        }

        // The member serialized as "id" (the table classes' Id with [JsonProperty("id")]).
        static string IdName(JObject json)
        {
            var property = json.Property("id", StringComparison.OrdinalIgnoreCase);
            return property == null ? "id" : property.Name;
        }

        static string IdOf(JObject json)
        {
            var property = json.Property("id", StringComparison.OrdinalIgnoreCase);
            return property == null || property.Value.Type == JTokenType.Null ? null : (string)property.Value;
        }

        static void SetId(JObject json, string id)
        {
            json[IdName(json)] = id;
        }

        static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        static string DataFolder()
        {
            var folder = Environment.GetEnvironmentVariable("GARSANIA_DATA");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Path.GetTempPath(), "garsania-data");
            }
            Directory.CreateDirectory(folder);
            return folder;
        }

        class StoredRow
        {
            public string Id { get; set; }

            public string Json { get; set; }
        }
    }
}
