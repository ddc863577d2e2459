// Stand-in for the single-file SimpleJson library: JSON text <-> JsonObject/JsonArray, and objects through a serializer strategy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using SimpleJson.Reflection;

namespace SimpleJson
{
	public class JsonObject : Dictionary<string, object> { }

	public class JsonArray : List<object> { }

	public interface IJsonSerializerStrategy
	{
		bool TrySerializeNonPrimitiveObject(object input, out object output);
		object DeserializeObject(object value, Type type);
	}

	public static class SimpleJson
	{
		public static object DeserializeObject(string json)
		{
			int i = 0;
			object value = ParseValue(json, ref i);
			SkipSpace(json, ref i);
			if (i != json.Length) throw new FormatException("Invalid JSON string");
			return value;
		}

		public static object DeserializeObject(string json, Type type, IJsonSerializerStrategy strategy)
		{
			object value = DeserializeObject(json);
			return type == null || (value != null && type.IsInstanceOfType(value)) ? value : strategy.DeserializeObject(value, type);
		}

		public static T DeserializeObject<T>(string json, IJsonSerializerStrategy strategy)
		{
			return (T)DeserializeObject(json, typeof(T), strategy);
		}

		public static string SerializeObject(object json, IJsonSerializerStrategy strategy)
		{
			StringBuilder sb = new StringBuilder();
			SerializeValue(strategy, json, sb);
			return sb.ToString();
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static object ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new FormatException("Invalid JSON string");
			char c = s[i];
			if (c == '{')
			{
				JsonObject obj = new JsonObject();
				i++;
				SkipSpace(s, ref i);
				// Truncated text such as "{" or "[1" makes s[i] read past the end and throw
				// IndexOutOfRangeException, while SimpleJson reports such text as an invalid JSON
				// string; ParseString and a lone "-" fail the same way, with other exception
				// types.
				if (s[i] == '}') { i++; return obj; }
				while (true)
				{
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					Expect(s, ref i, ':');
					obj[key] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					if (s[i] == '}') { i++; return obj; }
					Expect(s, ref i, ',');
				}
			}
			if (c == '[')
			{
				JsonArray arr = new JsonArray();
				i++;
				SkipSpace(s, ref i);
				if (s[i] == ']') { i++; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (s[i] == ']') { i++; return arr; }
					Expect(s, ref i, ',');
				}
			}
			if (c == '"') return ParseString(s, ref i);
			if (Word(s, ref i, "true")) return true;
			if (Word(s, ref i, "false")) return false;
			if (Word(s, ref i, "null")) return null;
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			string num = s.Substring(start, i - start);
			long l;
			if (num.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(num, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
			return double.Parse(num, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		static bool Word(string s, ref int i, string word)
		{
			if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0) return false;
			i += word.Length;
			return true;
		}

		static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c) throw new FormatException("Invalid JSON string: expected '" + c + "' at " + i);
			i++;
		}

		static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { sb.Append(c); continue; }
				c = s[i++];
				switch (c)
				{
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
					default: sb.Append(c); break;
				}
			}
			i++;
			return sb.ToString();
		}

		static void SerializeValue(IJsonSerializerStrategy strategy, object value, StringBuilder sb)
		{
			if (value == null) sb.Append("null");
			else if (value is string || value is char) SerializeString(value.ToString(), sb);
			else if (value is bool) sb.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					if (!first) sb.Append(',');
					first = false;
					SerializeString(e.Key.ToString(), sb);
					sb.Append(':');
					SerializeValue(strategy, e.Value, sb);
				}
				sb.Append('}');
			}
			else if (value is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first) sb.Append(',');
					first = false;
					SerializeValue(strategy, item, sb);
				}
				sb.Append(']');
			}
			else if (!(value is Enum) && Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.Decimal)
				sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			else
			{
				object output;
				if (!strategy.TrySerializeNonPrimitiveObject(value, out output)) throw new ArgumentException("Cannot serialize " + value.GetType());
				SerializeValue(strategy, output, sb);
			}
		}

		static void SerializeString(string s, StringBuilder sb)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	/// <summary>
	/// Stands in for SimpleJson's thread-safe cache but takes no lock, so concurrent serializer use
	/// can race. Listing IDictionary again makes the strategy's interface-typed fields reach this
	/// indexer, so a missing type is built by the factory and stored instead of throwing
	/// KeyNotFoundException.
	/// </summary>
	class LazyCache<TKey, TValue> : Dictionary<TKey, TValue>, IDictionary<TKey, TValue>
	{
		readonly Func<TKey, TValue> factory;

		public LazyCache(Func<TKey, TValue> factory) { this.factory = factory; }

		public new TValue this[TKey key]
		{
			get
			{
				TValue value;
				if (!TryGetValue(key, out value)) base[key] = value = factory(key);
				return value;
			}
			set { base[key] = value; }
		}
	}

	public class PocoJsonSerializerStrategy : IJsonSerializerStrategy
	{
		internal IDictionary<Type, ReflectionUtils.ConstructorDelegate> ConstructorCache;
		internal IDictionary<Type, IDictionary<string, ReflectionUtils.GetDelegate>> GetCache;
		internal IDictionary<Type, IDictionary<string, KeyValuePair<Type, ReflectionUtils.SetDelegate>>> SetCache;

		public PocoJsonSerializerStrategy()
		{
			ConstructorCache = new LazyCache<Type, ReflectionUtils.ConstructorDelegate>(t => args => Activator.CreateInstance(t, args));
			GetCache = new LazyCache<Type, IDictionary<string, ReflectionUtils.GetDelegate>>(GetterValueFactory);
			SetCache = new LazyCache<Type, IDictionary<string, KeyValuePair<Type, ReflectionUtils.SetDelegate>>>(SetterValueFactory);
		}

		protected virtual string MapClrMemberNameToJsonFieldName(string clrPropertyName)
		{
			return clrPropertyName;
		}

		/// <summary>
		/// Only public instance fields are read here and in SetterValueFactory, while SimpleJson
		/// also maps public readable and writable properties, so properties are skipped in both
		/// directions.
		/// </summary>
		internal virtual IDictionary<string, ReflectionUtils.GetDelegate> GetterValueFactory(Type type)
		{
			IDictionary<string, ReflectionUtils.GetDelegate> result = new Dictionary<string, ReflectionUtils.GetDelegate>();
			foreach (FieldInfo f in ReflectionUtils.GetFields(type))
				if (f.IsPublic && !f.IsStatic)
					result[MapClrMemberNameToJsonFieldName(f.Name)] = ReflectionUtils.GetGetMethod(f);
			return result;
		}

		internal virtual IDictionary<string, KeyValuePair<Type, ReflectionUtils.SetDelegate>> SetterValueFactory(Type type)
		{
			IDictionary<string, KeyValuePair<Type, ReflectionUtils.SetDelegate>> result = new Dictionary<string, KeyValuePair<Type, ReflectionUtils.SetDelegate>>();
			foreach (FieldInfo f in ReflectionUtils.GetFields(type))
				if (f.IsPublic && !f.IsStatic && !f.IsInitOnly)
					result[MapClrMemberNameToJsonFieldName(f.Name)] = new KeyValuePair<Type, ReflectionUtils.SetDelegate>(f.FieldType, (o, v) => f.SetValue(o, v));
			return result;
		}

		protected virtual object SerializeEnum(Enum p)
		{
			return Convert.ToInt64(p, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// SimpleJson writes DateTime, DateTimeOffset, Guid and Uri as strings; here they fall into
		/// the field reflection below, and since their fields are not public they serialize as an
		/// empty object.
		/// </summary>
		public virtual bool TrySerializeNonPrimitiveObject(object input, out object output)
		{
			if (input is Enum)
			{
				output = SerializeEnum((Enum)input);
				return true;
			}
			JsonObject obj = new JsonObject();
			foreach (KeyValuePair<string, ReflectionUtils.GetDelegate> getter in GetCache[input.GetType()])
				obj[getter.Key] = getter.Value(input);
			output = obj;
			return true;
		}

		public virtual object DeserializeObject(object value, Type type)
		{
			if (value == null) return null;
			if (type.IsInstanceOfType(value)) return value;
			if (ReflectionUtils.IsNullableType(type)) type = Nullable.GetUnderlyingType(type);
			if (type.IsEnum) return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
			// Only arrays are rebuilt from a JsonArray. A List<T> or dictionary target, which
			// SimpleJson fills, ends in Convert.ChangeType failing for a JsonArray, or in an empty
			// instance for a JsonObject, since those types have no public fields.
			IList<object> list = value as IList<object>;
			if (list != null && type.IsArray)
			{
				IList array = (IList)ConstructorCache[type](list.Count);
				for (int i = 0; i < list.Count; i++) array[i] = DeserializeObject(list[i], type.GetElementType());
				return array;
			}
			IDictionary<string, object> dict = value as IDictionary<string, object>;
			if (dict == null) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			object obj = type.IsClass ? ConstructorCache[type]() : Activator.CreateInstance(type);
			foreach (KeyValuePair<string, KeyValuePair<Type, ReflectionUtils.SetDelegate>> setter in SetCache[type])
			{
				object jsonValue;
				if (dict.TryGetValue(setter.Key, out jsonValue)) setter.Value.Value(obj, DeserializeObject(jsonValue, setter.Value.Key));
			}
			return obj;
		}
	}
}

namespace SimpleJson.Reflection
{
	public static class ReflectionUtils
	{
		public delegate object GetDelegate(object source);
		public delegate void SetDelegate(object source, object value);
		public delegate object ConstructorDelegate(params object[] args);

		const BindingFlags AllMembers = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static bool IsAssignableFrom(Type type1, Type type2)
		{
			return type1.IsAssignableFrom(type2);
		}

		public static bool IsNullableType(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
		}

		public static bool IsTypeDictionary(Type type)
		{
			return typeof(IDictionary).IsAssignableFrom(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>));
		}

		public static bool IsTypeGenericeCollectionInterface(Type type)
		{
			if (!type.IsGenericType) return false;
			Type def = type.GetGenericTypeDefinition();
			return def == typeof(IList<>) || def == typeof(ICollection<>) || def == typeof(IEnumerable<>) || def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyCollection<>);
		}

		public static IEnumerable<FieldInfo> GetFields(Type type)
		{
			return type.GetFields(AllMembers);
		}

		public static IEnumerable<PropertyInfo> GetProperties(Type type)
		{
			return type.GetProperties(AllMembers);
		}

		public static MethodInfo GetGetterMethodInfo(PropertyInfo propertyInfo)
		{
			return propertyInfo.GetGetMethod(true);
		}

		public static object ToNullableType(object obj, Type nullableType)
		{
			return obj == null ? null : Convert.ChangeType(obj, Nullable.GetUnderlyingType(nullableType), CultureInfo.InvariantCulture);
		}

		public static GetDelegate GetGetMethod(FieldInfo fieldInfo)
		{
			return source => fieldInfo.GetValue(source);
		}

		public static GetDelegate GetGetMethod(PropertyInfo propertyInfo)
		{
			return source => propertyInfo.GetValue(source);
		}

		public static Type[] GetGenericTypeArguments(Type type)
		{
			return type.GetGenericArguments();
		}
	}
}
