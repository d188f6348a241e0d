// Stand-in for the Unity engine's prefab assets: reads the plain JSON form of a prefab that ships in the
// game's Resources folder: an object has "name" and "components", and may have "children" and "active"; a
// component has "type" (the class's full name) and its serialized fields by name. A field that holds an asset
// (a texture, a sprite) is given a name and gets a blank placeholder of that name: the art is not here. A field
// that holds a component of the prefab is given the path of its object from the root ("" for the root).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Prefab
    {
        private static readonly List<(object Target, FieldInfo Field, string Path)> Links = new List<(object, FieldInfo, string)>();

        internal static GameObject Read(string json)
        {
            bool assetMode = Engine.AssetMode;
            Engine.AssetMode = true;
            try
            {
                using var document = JsonDocument.Parse(json);
                Links.Clear();
                var root = ReadObject(document.RootElement);
                foreach (var (target, field, path) in Links)
                {
                    var go = path == "" ? root : root.transform.Find(path).gameObject;
                    field.SetValue(target, go.GetComponents<Component>().FirstOrDefault(field.FieldType.IsInstanceOfType));
                }
                return root;
            }
            finally
            {
                Engine.AssetMode = assetMode;
            }
        }

        private static GameObject ReadObject(JsonElement element)
        {
            var go = new GameObject(element.GetProperty("name").GetString());
            foreach (var item in element.GetProperty("components").EnumerateArray())
            {
                var typeName = item.GetProperty("type").GetString();
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                    ?? throw new InvalidOperationException($"Prefab component type '{typeName}' not found.");
                SetFields(go.AddComponent(type), item);
            }
            if (element.TryGetProperty("children", out var children))
            {
                foreach (var child in children.EnumerateArray())
                {
                    ReadObject(child).transform.SetParent(go.transform, false);
                }
            }
            go.SetActive(!element.TryGetProperty("active", out var active) || active.GetBoolean());
            return go;
        }

        private static void SetFields(object target, JsonElement element)
        {
            foreach (var field in Engine.SerializedFields(target.GetType()))
            {
                if (element.TryGetProperty(field.Name, out var value) && typeof(Component).IsAssignableFrom(field.FieldType))
                {
                    Links.Add((target, field, value.GetString()));
                }
                else if (element.TryGetProperty(field.Name, out value))
                {
                    field.SetValue(target, Value(value, field.FieldType));
                }
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object Value(JsonElement element, Type type)
        {
            if (element.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return element.GetString();
            }
            if (type.IsEnum)
            {
                return element.ValueKind == JsonValueKind.String ? Enum.Parse(type, element.GetString()) : Enum.ToObject(type, element.GetInt64());
            }
            if (type == typeof(bool))
            {
                return element.GetBoolean();
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = element.GetString();
                return asset;
            }
            var elementType = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
            if (element.ValueKind == JsonValueKind.Array && elementType != null)
            {
                return Engine.MakeList(type, elementType, element.EnumerateArray().Select(e => Value(e, elementType)).ToList());
            }
            var result = Activator.CreateInstance(type, true);
            SetFields(result, element);
            return result;
        }
    }
}
