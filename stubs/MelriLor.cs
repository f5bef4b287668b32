// Small working replacement for the maker's MelriLor framework: singletons, logging, the network
// state the host reports, and a key-value store kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>Instance is found in the scene, or made on a new object, on first use.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_instance;
            }
        }
    }

    public static class Log
    {
        public static void Debug(string message)
        {
            Console.WriteLine("[debug] " + message);
        }
    }

    /// <summary>The device's connection, as the host reports it.</summary>
    public static class NetworkState
    {
        public enum Status
        {
            Online,
            Offline
        }

        private static Status s_state = Status.Offline;

        public static Action<Status> NetworkStateChanged;

        public static Status CurrentState
        {
            get { return s_state; }
            set
            {
                if (s_state != value)
                {
                    s_state = value;
                    if (NetworkStateChanged != null)
                    {
                        NetworkStateChanged(value);
                    }
                }
            }
        }
    }
}

namespace MelriLor.Core.Storage
{
    public class Value
    {
        private readonly string m_text;

        private Value(string text)
        {
            m_text = text;
        }

        public override string ToString()
        {
            return m_text;
        }

        private double Number
        {
            get
            {
                double d;
                return double.TryParse(m_text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public static explicit operator Value(int v) { return new Value(v.ToString(CultureInfo.InvariantCulture)); }
        public static explicit operator Value(uint v) { return new Value(v.ToString(CultureInfo.InvariantCulture)); }
        public static explicit operator Value(long v) { return new Value(v.ToString(CultureInfo.InvariantCulture)); }
        public static explicit operator Value(double v) { return new Value(v.ToString("R", CultureInfo.InvariantCulture)); }
        public static explicit operator Value(string v) { return new Value(v); }
        public static explicit operator int(Value v) { return (int)(long)v; }
        public static explicit operator uint(Value v) { return (uint)(long)v; }

        public static explicit operator long(Value v)
        {
            long l;
            return long.TryParse(v.m_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)v.Number;
        }

        public static explicit operator double(Value v) { return v.Number; }
        public static explicit operator string(Value v) { return v.m_text; }
    }

    /// <summary>Values kept in a JSON file at FilePath (a setting), written on Flush.</summary>
    public static class KeyValueStorage
    {
        public static string FilePath = Path.Combine(Path.GetTempPath(), "melrilor-storage.json");

        private static Dictionary<string, string> s_values;
        private static string s_loadedFrom;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null || s_loadedFrom != FilePath)
                {
                    s_loadedFrom = FilePath;
                    s_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        public static void SetValue(string key, Value value)
        {
            Values[key] = value.ToString();
        }

        public static Value GetValue(string key, Value defaultValue)
        {
            string text;
            return Values.TryGetValue(key, out text) ? (Value)text : defaultValue;
        }

        public static void Flush()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}

namespace MelriLor.Localisation
{
    internal static class Namespace
    {
    }
}
