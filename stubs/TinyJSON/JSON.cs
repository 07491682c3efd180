// Stand-in for TinyJSON's JSON entry points; parsing and object mapping are handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace TinyJSON
{
    /// <summary>
    /// Not all of TinyJSON's options are here, NoTypeHints among them, and Dump acts only on
    /// PrettyPrint.
    /// </summary>
    [Flags]
    public enum EncodeOptions
    {
        None = 0,
        PrettyPrint = 1,
        EnforceHScroll = 16,
        NoTrailingNewline = 32
    }

    /// <summary>Thrown when a text is not valid JSON.</summary>
    public sealed class DecodeException : Exception
    {
        public DecodeException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public static class JSON
    {
        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new TinyJsonContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Decimal,
            Culture = CultureInfo.InvariantCulture,
            EqualityComparer = ReferenceEqualityComparer.Instance,
            Converters = { new StringEnumConverter() }
        });

        /// <summary>Parses a JSON text; "@type" hints are dropped. Returns null for the literal null.</summary>
        public static Variant Load(string json)
        {
            if (json == null)
            {
                throw new ArgumentNullException("json");
            }
            JToken token;
            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Decimal;
                    token = JToken.ReadFrom(reader);
                    if (reader.Read())
                    {
                        throw new JsonReaderException("Unexpected content after the JSON value.");
                    }
                }
            }
            catch (JsonException e)
            {
                throw new DecodeException(e.Message, e);
            }
            if (token is JContainer container)
            {
                foreach (var hint in container.Descendants().OfType<JProperty>().Where(p => p.Name == ProxyObject.TypeHintKey).ToList())
                {
                    hint.Remove();
                }
            }
            return Variant.Wrap(token);
        }

        public static string Dump(object data)
        {
            return Dump(data, EncodeOptions.None);
        }

        /// <summary>Encodes an object after calling its [BeforeEncode] methods (root object only, as TinyJSON does).</summary>
        public static string Dump(object data, EncodeOptions options)
        {
            if (data != null)
            {
                for (Type type = data.GetType(); type != null; type = type.BaseType)
                {
                    foreach (MethodInfo method in type.GetMethods(AllInstance).Where(m => m.IsDefined(typeof(BeforeEncodeAttribute), true)))
                    {
                        method.Invoke(data, null);
                    }
                }
            }
            var writer = new System.IO.StringWriter(CultureInfo.InvariantCulture);
            var jsonWriter = new JsonTextWriter(writer) { Formatting = (options & EncodeOptions.PrettyPrint) != 0 ? Formatting.Indented : Formatting.None, IndentChar = '\t', Indentation = 1 };
            // No "@type" hints are ever written, while TinyJSON adds them when a value's type
            // differs from its declared type unless NoTypeHints is set.
            Serializer.Serialize(jsonWriter, data is Variant variant ? variant.Token : data);
            return writer.ToString();
        }

        public static void SupportTypeForAOT<T>()
        {
        }

        public static void SupportDictionaryForAOT<TKey, TValue>()
        {
        }
    }
}
