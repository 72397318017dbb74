// Stand-in for the NIFCLOUD mobile backend server (not an SDK type): keeps each class as one JSON
// file under the folder named by NURIE_BACKEND_DIR (default ".data/backend"), shared by every device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace NCMB
{
    /// <summary>
    /// File format: &lt;className&gt;.json holds a JSON array of records in creation order. A record is a
    /// JSON object with "objectId", "createDate", "updateDate", optional "acl" (the REST form
    /// {"*":{"read":true},"&lt;userId&gt;":{"write":true}}), for class "user" a "password", and the
    /// object's own fields. Values are strings, numbers, booleans, arrays and objects; a DateTime is
    /// written as {"__type":"Date","iso":"2024-01-02T03:04:05.000Z"} and read back as a UTC DateTime.
    /// Read back, whole numbers become long, other numbers double, arrays ArrayList and objects
    /// Dictionary&lt;string, object&gt;.
    /// </summary>
    internal static class NCMBBackend
    {
        const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        static readonly object Gate = new object();

        /// <summary>
        /// The records live in local JSON files rather than on the NIFCLOUD server reached over the
        /// network, so separate runs see the same data only when they resolve to the same folder.
        /// </summary>
        internal static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("NURIE_BACKEND_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(".data", "backend");
                }
                return Path.GetFullPath(dir);
            }
        }

        internal static string NewId(int length)
        {
            return RandomNumberGenerator.GetString(IdChars, length);
        }

        /// <summary>Records of the class that match, as copies, in creation order.</summary>
        internal static List<Dictionary<string, object>> Find(string className, Func<Dictionary<string, object>, bool> match)
        {
            // Every record is offered to the match, whatever its stored "acl" says, unlike the
            // real server, which applies read rights to the requesting user.
            lock (Gate)
            {
                List<Dictionary<string, object>> found = new List<Dictionary<string, object>>();
                foreach (Dictionary<string, object> record in Load(className))
                {
                    if (match(record))
                    {
                        found.Add(record);
                    }
                }
                return found;
            }
        }

        /// <summary>
        /// Creates (objectId null) or updates a record. A change with a null value removes that key.
        /// When uniqueKey is given, a new record whose value for it is already taken fails.
        /// Returns the stored record.
        /// </summary>
        internal static Dictionary<string, object> Save(string className, string objectId, Dictionary<string, object> changes, string uniqueKey)
        {
            lock (Gate)
            {
                List<Dictionary<string, object>> records = Load(className);
                DateTime now = DateTime.UtcNow;
                Dictionary<string, object> target = null;
                if (objectId == null)
                {
                    if (uniqueKey != null && changes.ContainsKey(uniqueKey))
                    {
                        foreach (Dictionary<string, object> record in records)
                        {
                            object taken;
                            if (record.TryGetValue(uniqueKey, out taken) && ValuesEqual(taken, changes[uniqueKey]))
                            {
                                throw new NCMBException("E409001", uniqueKey + " is duplication.");
                            }
                        }
                    }
                    target = new Dictionary<string, object>();
                    target["objectId"] = NewId(16);
                    target["createDate"] = now;
                    records.Add(target);
                }
                else
                {
                    foreach (Dictionary<string, object> record in records)
                    {
                        if (objectId.Equals(record["objectId"]))
                        {
                            target = record;
                            break;
                        }
                    }
                    if (target == null)
                    {
                        throw new NCMBException("E404001", "No data available.");
                    }
                }
                // The update is applied without checking the record's stored "acl" for write
                // rights, which the real server would enforce.
                foreach (KeyValuePair<string, object> change in changes)
                {
                    if (change.Value == null)
                    {
                        target.Remove(change.Key);
                    }
                    else
                    {
                        target[change.Key] = change.Value;
                    }
                }
                target["updateDate"] = now;
                Store(className, records);
                // Read back through JSON so the caller sees what a later query will see.
                return ReadObject(ToJson(target));
            }
        }

        static string PathOf(string className)
        {
            return Path.Combine(Folder, className + ".json");
        }

        static List<Dictionary<string, object>> Load(string className)
        {
            List<Dictionary<string, object>> records = new List<Dictionary<string, object>>();
            string path = PathOf(className);
            if (!File.Exists(path))
            {
                return records;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonElement item in doc.RootElement.EnumerateArray())
                {
                    records.Add((Dictionary<string, object>)FromJson(item));
                }
            }
            return records;
        }

        static void Store(string className, List<Dictionary<string, object>> records)
        {
            Directory.CreateDirectory(Folder);
            string path = PathOf(className);
            // Written beside the file and moved over it, so another run never reads half a file.
            string temp = path + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(temp, ToJson(records));
            File.Move(temp, path, true);
        }

        internal static void WriteFile(string path, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, ToJson(value));
        }

        /// <summary>The JSON object in the file, or null when there is no file.</summary>
        internal static Dictionary<string, object> ReadFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            return ReadObject(File.ReadAllText(path));
        }

        static Dictionary<string, object> ReadObject(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (Dictionary<string, object>)FromJson(doc.RootElement);
            }
        }

        static string ToJson(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    WriteValue(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is int || value is long || value is short || value is byte || value is sbyte || value is uint || value is ushort)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is ulong)
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (value is float)
            {
                // The shortest text that gives back the float, so 0.1f is stored as 0.1.
                writer.WriteNumberValue(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                writer.WriteNumberValue((double)value);
            }
            else if (value is decimal)
            {
                writer.WriteNumberValue((decimal)value);
            }
            else if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                if (date.Kind == DateTimeKind.Local)
                {
                    date = date.ToUniversalTime();
                }
                writer.WriteStartObject();
                writer.WriteString("__type", "Date");
                writer.WriteString("iso", date.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture));
                writer.WriteEndObject();
            }
            else if (value is NCMBACL)
            {
                WriteValue(writer, ((NCMBACL)value).ToRecord());
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                throw new NCMBException("E400002", "Unsupported value type " + value.GetType().Name + ".");
            }
        }

        static object FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Array:
                    ArrayList list = new ArrayList();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(FromJson(item));
                    }
                    return list;
                case JsonValueKind.Object:
                    JsonElement type;
                    JsonElement iso;
                    if (element.TryGetProperty("__type", out type) && type.ValueKind == JsonValueKind.String
                        && type.GetString() == "Date" && element.TryGetProperty("iso", out iso))
                    {
                        return DateTime.Parse(iso.GetString(), CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    }
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        map[property.Name] = FromJson(property.Value);
                    }
                    return map;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Equality as the server's query sees it: numbers by value whatever their C# type (1, 1L
        /// and 1.0 are equal), everything else by Equals.
        /// </summary>
        internal static bool ValuesEqual(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            if (IsNumber(a) && IsNumber(b))
            {
                if (a is float || b is float)
                {
                    return (float)Convert.ToDouble(a, CultureInfo.InvariantCulture) == (float)Convert.ToDouble(b, CultureInfo.InvariantCulture);
                }
                return Convert.ToDecimal(a, CultureInfo.InvariantCulture) == Convert.ToDecimal(b, CultureInfo.InvariantCulture);
            }
            if (a is DateTime && b is DateTime)
            {
                return ((DateTime)a).ToUniversalTime() == ((DateTime)b).ToUniversalTime();
            }
            return a.Equals(b);
        }

        static bool IsNumber(object value)
        {
            return value is int || value is long || value is short || value is byte || value is sbyte
                || value is uint || value is ulong || value is ushort
                || value is float || value is double || value is decimal;
        }
    }
}
