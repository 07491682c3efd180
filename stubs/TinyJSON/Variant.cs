// Stand-in for TinyJSON's Variant tree (Variant, ProxyObject, ProxyArray, ProxyNumber, ProxyString, ProxyBoolean) over Newtonsoft.Json tokens.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TinyJSON
{
    /// <summary>A decoded JSON value; Make&lt;T&gt; maps it onto a .NET type with TinyJSON's rules.</summary>
    public abstract class Variant
    {
        protected Variant(JToken token)
        {
            Token = token;
        }

        internal JToken Token { get; private set; }

        /// <summary>
        /// Only string keys and the string conversion exist here; TinyJSON's Variant also has an
        /// int indexer for arrays and implicit conversions to numbers and booleans.
        /// </summary>
        public virtual Variant this[string key]
        {
            get { throw new System.InvalidCastException("Cannot index a " + GetType().Name + " by string."); }
        }

        public T Make<T>()
        {
            return Token.ToObject<T>(JSON.Serializer);
        }

        public override string ToString()
        {
            return Token is JValue value ? System.Convert.ToString(value.Value, CultureInfo.InvariantCulture) : JSON.Dump(this);
        }

        public static implicit operator string(Variant variant)
        {
            return variant?.ToString();
        }

        internal static Variant Wrap(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return new ProxyObject((JObject)token);
                case JTokenType.Array: return new ProxyArray((JArray)token);
                case JTokenType.Integer:
                case JTokenType.Float: return new ProxyNumber(token);
                case JTokenType.Boolean: return new ProxyBoolean(token);
                case JTokenType.Null: return null;
                default: return new ProxyString(token);
            }
        }
    }

    public sealed class ProxyObject : Variant, IEnumerable<KeyValuePair<string, Variant>>
    {
        public const string TypeHintKey = "@type";

        private readonly JObject jObject;

        internal ProxyObject(JObject token) : base(token)
        {
            jObject = token;
        }

        public override Variant this[string key]
        {
            get
            {
                if (!TryGetValue(key, out Variant value))
                {
                    throw new KeyNotFoundException(key);
                }
                return value;
            }
        }

        public bool TryGetValue(string key, out Variant value)
        {
            bool found = jObject.TryGetValue(key, out JToken token);
            value = found ? Wrap(token) : null;
            return found;
        }

        public IEnumerator<KeyValuePair<string, Variant>> GetEnumerator()
        {
            return jObject.Properties().Select(p => new KeyValuePair<string, Variant>(p.Name, Wrap(p.Value))).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// TinyJSON's ProxyArray also has Count, Add and int indexing, which this one lacks.
    /// </summary>
    public sealed class ProxyArray : Variant, IEnumerable<Variant>
    {
        private readonly JArray jArray;

        internal ProxyArray(JArray token) : base(token)
        {
            jArray = token;
        }

        public IEnumerator<Variant> GetEnumerator()
        {
            return jArray.Select(Wrap).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ProxyNumber : Variant
    {
        internal ProxyNumber(JToken token) : base(token)
        {
        }
    }

    public sealed class ProxyString : Variant
    {
        internal ProxyString(JToken token) : base(token)
        {
        }
    }

    public sealed class ProxyBoolean : Variant
    {
        internal ProxyBoolean(JToken token) : base(token)
        {
        }
    }
}
