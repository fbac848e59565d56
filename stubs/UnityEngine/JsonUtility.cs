/*
 * Plain stand-in of Unity's JsonUtility (Unity cannot run here): writes and reads as JSON the
 * fields that Unity serializes (public or [SerializeField], not static or readonly), calling
 * ISerializationCallbackReceiver around them as Unity's serializer does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)));
        }

        public static string ToJson(object obj)
        {
            var receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnBeforeSerialize();
            return JsonSerializer.Serialize(Fields(obj.GetType()).ToDictionary(f => f.Name, f => f.GetValue(obj)));
        }

        public static T FromJson<T>(string json)
        {
            var obj = Activator.CreateInstance(typeof(T), true);
            using (var document = JsonDocument.Parse(json))
                foreach (var field in Fields(typeof(T)))
                {
                    JsonElement value;
                    if (document.RootElement.TryGetProperty(field.Name, out value))
                        field.SetValue(obj, JsonSerializer.Deserialize(value, field.FieldType));
                }
            var receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
            return (T)obj;
        }
    }
}
