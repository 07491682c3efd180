// Stand-in for TinyJSON's member selection rules, expressed as a Newtonsoft.Json contract resolver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TinyJSON
{
    /// <summary>
    /// Public fields by default; non-public fields and all properties only with [Include]; [Exclude] wins;
    /// [Alias] renames; base classes are walked; [AfterDecode] methods run after each object is decoded.
    /// </summary>
    internal sealed class TinyJsonContractResolver : DefaultContractResolver
    {
        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(AllInstance))
                {
                    if (!field.IsDefined(typeof(ExcludeAttribute), true) && (field.IsPublic || field.IsDefined(typeof(IncludeAttribute), true)))
                    {
                        members.Add(field);
                    }
                }
                foreach (PropertyInfo property in type.GetProperties(AllInstance))
                {
                    if (property.IsDefined(typeof(IncludeAttribute), true) && !property.IsDefined(typeof(ExcludeAttribute), true) && property.GetIndexParameters().Length == 0)
                    {
                        members.Add(property);
                    }
                }
            }
            return members.GroupBy(m => m.Name).Select(g => g.First()).ToList();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.PropertyName = member.GetCustomAttribute<AliasAttribute>(true)?.Name ?? member.Name;
            property.Ignored = false;
            property.Readable = true;
            property.Writable = !(member is PropertyInfo info) || info.GetSetMethod(true) != null;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            contract.OnDeserializedCallbacks.Clear();
            contract.OnSerializingCallbacks.Clear();
            for (Type type = objectType; type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(AllInstance).Where(m => m.IsDefined(typeof(AfterDecodeAttribute), true)))
                {
                    contract.OnDeserializedCallbacks.Add((o, context) => method.Invoke(o, null));
                }
            }
            return contract;
        }
    }
}
