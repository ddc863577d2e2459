/*
 * Customizes SimpleJson's POCO strategy: objects are written from their public instance fields
 * (plus the properties of KeyValuePair<,>), enums are written as names, and member names can be
 * rewritten to lower snake case. DeserializeObject is the entry point for reading. It first passes
 * the value to GenericParser, which builds Dictionary<,>, List<>, arrays and list-like targets and
 * calls back into DeserializeObject for each element. When GenericParser returns null,
 * DeserializeObject handles strings (dates, Guids, enums), JSON objects (dictionaries and POCOs
 * via the base class's ConstructorCache and SetCache) and numbers. Written member names pass
 * through MapClrMemberNameToJsonFieldName, which the static ConvertToNetworkPropertyName flag
 * switches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using SimpleJson.Reflection;
using UnityEngine;

namespace SimpleJson
{
    public class CustomPocoSerializerStrataty : PocoJsonSerializerStrategy
    {
        /// <summary>
        /// Static, so it applies to every instance at once; when true, member names that contain an
        /// uppercase letter are rewritten to lower snake case.
        /// </summary>
        public static bool ConvertToNetworkPropertyName = false;

        /// <summary>
        /// Builds the name-to-getter map used when writing an object; the keys are the
        /// already-mapped JSON names, not the CLR member names.
        /// </summary>
        internal override IDictionary<string, ReflectionUtils.GetDelegate> GetterValueFactory(Type type)
        {
            IDictionary<string, ReflectionUtils.GetDelegate> result = new Dictionary<string, ReflectionUtils.GetDelegate>();
            // Properties are read only for KeyValuePair<,>, whose Key and Value are properties;
            // for every other type, properties are skipped and only fields are written.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                foreach (PropertyInfo p in ReflectionUtils.GetProperties(type))
                {
                    if (p.CanRead)
                    {
                        MethodInfo getMethod = ReflectionUtils.GetGetterMethodInfo(p);
                        // Static or non-public getters are skipped, so only public instance
                        // properties are written.
                        if (getMethod.IsStatic || !getMethod.IsPublic)
                            continue;
                        result[MapClrMemberNameToJsonFieldName(p.Name)] = ReflectionUtils.GetGetMethod(p);
                    }
                }
            }
            // Runs for every type, including KeyValuePair<,>; if a field maps to the same JSON
            // name as a property, the field's getter replaces the property's entry.
            foreach (FieldInfo f in ReflectionUtils.GetFields(type))
            {
                if (f.IsStatic || !f.IsPublic)
                    continue;

                result[MapClrMemberNameToJsonFieldName(f.Name)] = ReflectionUtils.GetGetMethod(f);
            }
            return result;
        }
        /// <summary>
        /// Formats accepted for DateTime and DateTimeOffset, tried in order by ParseExact: UTC with
        /// fractional seconds up to seven digits, UTC without fractions, then any offset or zone
        /// marker via K.
        /// </summary>
        private static readonly string[] Iso8601Format = new string[]
        {
            @"yyyy-MM-dd\THH:mm:ss.FFFFFFF\Z", 
            @"yyyy-MM-dd\THH:mm:ss\Z", 
            @"yyyy-MM-dd\THH:mm:ssK"
        };

        public override object DeserializeObject(object value, Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            string str = value as string;

            // Checked before the null test, so a null or empty string read as a Guid yields
            // Guid.Empty instead of null.
            if (type == typeof(Guid) && string.IsNullOrEmpty(str))
                return default(Guid);

            if (value == null)
                return null;

            // GenericParser returns non-null only for collection and array targets; every other
            // target falls through to the type checks below.
            object obj = GenericParser(value, type);
            if (obj == null)
            {
                if (str != null)
                {
                    // An empty string becomes null for Guid? and stays an empty string otherwise;
                    // it never reaches the date, Guid or enum parsers, which would throw on it.
                    if (str.Length == 0)
                    {
                        if (type == typeof(Guid))
                        {
                            obj = default(Guid);
                        }
                        else if (ReflectionUtils.IsNullableType(type) && Nullable.GetUnderlyingType(type) == typeof(Guid))
                        {
                            obj = null;
                        }
                        else
                        {
                            obj = str;
                        }
                        if (!ReflectionUtils.IsNullableType(type) && Nullable.GetUnderlyingType(type) == typeof(Guid))
                        {
                            return value;
                        }
                    }
                    else if (type == typeof(DateTime) || (ReflectionUtils.IsNullableType(type) && Nullable.GetUnderlyingType(type) == typeof(DateTime)))
                    {
                        // Throws FormatException if the text matches none of the three formats;
                        // AdjustToUniversal turns an offset such as +02:00 into UTC time.
                        return DateTime.ParseExact(str, Iso8601Format, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    }
                    else if (type == typeof(DateTimeOffset) || (ReflectionUtils.IsNullableType(type) && Nullable.GetUnderlyingType(type) == typeof(DateTimeOffset)))
                    {
                        // AssumeUniversal means text that carries no offset is read as UTC rather
                        // than local time.
                        return DateTimeOffset.ParseExact(str, Iso8601Format, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    }
                    else if (type == typeof(Guid) || (ReflectionUtils.IsNullableType(type) && Nullable.GetUnderlyingType(type) == typeof(Guid)))
                    {
                        // Malformed Guid text throws FormatException from the Guid constructor.
                        return new Guid(str);
                    }
                    else if(type.IsEnum)
                    {
                        try
                        {
                            // Case-insensitive, so "red" and "RED" both match a member named Red;
                            // a numeric string such as "2" also parses, to the member with that
                            // value.
                            obj = Enum.Parse(type, "" + str, true);
                        }
                        catch (ArgumentException ex)
                        {
                            Debug.Log(type);
                            IEnumerator enumValues = Enum.GetValues(type).GetEnumerator();
                            // An unknown name falls back to the first value Enum.GetValues yields,
                            // or to the zero value when the enum declares no members, and is only
                            // logged as a warning.
                            obj = enumValues.MoveNext() ? enumValues.Current : Activator.CreateInstance(type);
                            Debug.LogWarning(ex);
                        }
                        return obj;
                    }
                    else
                    {
                        // Any other string is returned unchanged, whatever the target type; a
                        // numeric string read into an int member stays a string.
                        return str;
                    }
                }
                else
                {
                    IDictionary<string, object> objects = value as IDictionary<string, object>;
                    if (objects != null)
                    {
                        IDictionary<string, object> jsonObject = objects;
                        // A concrete Dictionary<,> has already been built by GenericParser, so
                        // this branch handles the dictionary types that GenericParser did not.
                        if (ReflectionUtils.IsTypeDictionary(type))
                        {
                            // if dictionary then
                            Type[] types = ReflectionUtils.GetGenericTypeArguments(type);
                            Type keyType = types[0];
                            Type valueType = types[1];

                            Type genericType = typeof(Dictionary<,>).MakeGenericType(keyType, valueType);

                            IDictionary dict = (IDictionary)ConstructorCache[genericType]();

                            foreach (KeyValuePair<string, object> kvp in jsonObject)
                            {
                                // Each JSON member name is added as the key just as it is, as a
                                // string; only the value is converted to the value type.
                                dict.Add(kvp.Key, DeserializeObject(kvp.Value, valueType));
                            }

                            obj = dict;
                        }
                        else if (type == typeof(object))
                        {
                            // An object target receives the parsed JSON dictionary itself, without
                            // conversion.
                            obj = value;
                        }
                        else // NOTE: POCO object creation
                        {
                            // Classes are created through the base class's ConstructorCache; value
                            // types through Activator.CreateInstance, which gives the zeroed
                            // default. The setters below then write into that boxed instance.
                            if (type.IsClass)
                                obj = ConstructorCache[type]();
                            else
                                obj = Activator.CreateInstance(type);

                            // Drives the fill from the type's setters, so JSON members with no
                            // matching setter are ignored and members absent from the JSON keep
                            // their constructor values.
                            foreach (var setter in SetCache[type])
                            {
                                object jsonValue;
                                if (jsonObject.TryGetValue(setter.Key, out jsonValue))
                                {
                                    jsonValue = DeserializeObject(jsonValue, setter.Value.Key);
                                    try
                                    {
                                        setter.Value.Value(obj, jsonValue);
                                    }
                                    catch (ArgumentException ex)
                                    {
                                        // A value whose type the member cannot accept is logged
                                        // with the type, member name, member type and value, then
                                        // thrown again to the caller.
                                        Debug.Log(type + " , " + setter.Key + " , " + setter.Value.Key + " , " + jsonValue + " , " + jsonValue.GetType());
                                        Debug.Log(obj);
                                        Debug.Log(jsonValue);
                                        Debug.LogException(ex);
                                        throw ex;
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        // A bool is returned as it is, whatever the target type.
                        if (value is bool)
                            return value;
                        if (type.IsEnum)
                        {
                            // A number read into an enum is converted by underlying value; for
                            // example, 1 gives the member whose value is 1, even if no member has
                            // that value.
                            obj = Enum.ToObject(type, value);
                            return obj;
                        }
                        bool valueIsLong = value is long;
                        bool valueIsDouble = value is double;
                        // When the number already has the target's exact type, it is returned
                        // without conversion.
                        if ((valueIsLong && type == typeof(long)) || (valueIsDouble && type == typeof(double)))
                            return value;
                        // A long or double is converted with the invariant culture when the target
                        // is IConvertible, so a long read into an int field becomes an int. A
                        // nullable target gets the raw number here and is converted below.
                        if ((valueIsDouble && type != typeof(double)) || (valueIsLong && type != typeof(long)))
                        {
                            // Convert.ChangeType rounds a double to the nearest integer with
                            // halves going to even, so 2.7 becomes 3 and 2.5 becomes 2; a value
                            // outside the target's range throws OverflowException.
                            obj = typeof(IConvertible).IsAssignableFrom(type) ? Convert.ChangeType(value, type, CultureInfo.InvariantCulture) : value;
                        }
                    }
                }
                // Wraps whatever the branches above produced into the nullable target, including
                // the empty-string and raw-number cases.
                if (ReflectionUtils.IsNullableType(type))
                    return ReflectionUtils.ToNullableType(obj, type);
            }
            return obj;
        }

        /// <summary>
        /// Builds collection and array targets and returns null for every other type, which tells
        /// DeserializeObject to use its own rules.
        /// </summary>
        private object GenericParser(object value, Type type)
        {
            if (type.IsGenericType)
            {
                // Dictionary<,>
                if (type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    Type[] types = type.GetGenericArguments();
                    Type keyType = types[0];
                    Type valueType = types[1];
                    // Uses reflection for the parameterless constructor and Add, so the concrete
                    // Dictionary<,> is built without going through the constructor cache.
                    ConstructorInfo constructor = type.GetConstructor(new Type[0]);
                    object obj = constructor.Invoke(new object[0]);

                    MethodInfo addMethod = type.GetMethod("Add");
                    IList<object> jsonList = value as IList<object>;
                    if (jsonList != null)
                    {

                        // In array form, each element is a JSON object whose first member value is
                        // the key and whose second is the value, the shape GetterValueFactory
                        // writes for KeyValuePair<,>. For example, {"Key":1,"Value":"a"} adds 1 →
                        // "a".
                        foreach (var item in jsonList)
                        {
                            JsonObject itemValue = item as JsonObject;
                            List<object> args = new List<object>();
                            foreach (KeyValuePair<string, object> pair in itemValue)
                            {
                                args.Add(pair.Value);
                            }
                            // The pair is read by the order in which the JsonObject enumerates its
                            // members, not by member name; members after the second are ignored.
                            object key = DeserializeObject(args[0], keyType);
                            object val = DeserializeObject(args[1], valueType);
                            // Adding a key that is already present fails inside Add, and Invoke
                            // reports it as a TargetInvocationException.
                            addMethod.Invoke(obj, new object[] { key, val });
                        }

                    }
                    else
                    {

                        JsonObject jsonObject = value as JsonObject;
                        // For string-keyed dictionaries, each member is one entry: its name is
                        // the key and its value is read as the value type.
                        if (keyType == typeof(string))
                            foreach (KeyValuePair<string, object> pair in jsonObject)
                            {
                                addMethod.Invoke(obj, new object[] { pair.Key, DeserializeObject(pair.Value, valueType) });
                            }
                        else
                        {
                            // With non-string keys, the whole object is read as one pair, so
                            // {"Key":3,"Value":true} gives a dictionary with the single entry 3 →
                            // true.
                            List<object> args = new List<object>();
                            foreach (KeyValuePair<string, object> pair in jsonObject)
                            {
                                args.Add(pair.Value);
                            }
                            object key = DeserializeObject(args[0], keyType);
                            object val = DeserializeObject(args[1], valueType);
                            addMethod.Invoke(obj, new object[] { key, val });
                        }

                    }
                    return obj;
                }

                // List<>
                else if (type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type[] types = type.GetGenericArguments();
                    Type valueType = types[0];
                    ConstructorInfo constructor = type.GetConstructor(new Type[0]);
                    object obj = constructor.Invoke(new object[0]);

                    MethodInfo addMethod = type.GetMethod("Add");
                    // A JSON array fills the list element by element; any other value becomes a
                    // one-element list.
                    IList<object> jsonList = value as IList<object>;
                    if (jsonList != null)
                    {

                        // Both branches call DeserializeObject the same way; the element type
                        // decides how each item is read.
                        foreach (var item in jsonList)
                        {
                            JsonObject itemValue = item as JsonObject;
                            object val = null;
                            if (itemValue != null)
                            {
                                val = DeserializeObject(itemValue, valueType);
                            }
                            else
                            {
                                val = DeserializeObject(item, valueType);
                            }
                            addMethod.Invoke(obj, new object[] { val });
                        }

                    }
                    else
                    {

                        // A lone value read into a List<> is wrapped, so "a" for List<string>
                        // gives ["a"].
                        JsonObject jsonObject = value as JsonObject;
                        object val = null;
                        if (jsonObject != null)
                        {
                            val = DeserializeObject(jsonObject, valueType);
                        }
                        else
                        {
                            val = DeserializeObject(value, valueType);
                        }
                        addMethod.Invoke(obj, new object[] { val });
                    }
                    return obj;
                }

            }
            else
            {

                // type[]
                if (type.IsArray)
                {

                    // ConstructorCache for an array type takes the length, so the array is created
                    // at its final size and filled by index.
                    IList array = null;
                    // test if it is an array of IList<>
                    IList<object> jsonList = value as IList<object>;
                    if (jsonList != null)
                    {
                        IList<object> jsonArray = jsonList;
                        array = (IList)ConstructorCache[type](jsonArray.Count);
                        int parametersLength = 0;
                        foreach (object arrayValue in jsonArray)
                            array[parametersLength++] = DeserializeObject(arrayValue, type.GetElementType());
                    }
                    else // if single element
                    {
                        // A single non-array value becomes an array of length one.
                        array = (IList)ConstructorCache[type](1);
                        array[0] = DeserializeObject(value, type.GetElementType());
                    }
                    return array;
                }
                else if (ReflectionUtils.IsTypeGenericeCollectionInterface(type) || ReflectionUtils.IsAssignableFrom(typeof(IList), type))
                {
                    // Only non-generic, non-array types reach this test; the element type comes
                    // from the first generic argument that ReflectionUtils reports.
                    Type innerType = ReflectionUtils.GetGenericTypeArguments(type)[0];

                    IList resultList = null;
                    // test if it is an array of IList<>
                    IList<object> jsonList = value as IList<object>;
                    if (jsonList != null)
                    {
                        IList<object> jsonArray = jsonList;

                        // The result is always a List<T>, so the target member must be able to
                        // hold a List<T>.
                        Type genericType = typeof(List<>).MakeGenericType(innerType);

                        resultList = (IList)ConstructorCache[genericType](jsonArray.Count);
                        foreach (object arrayValue in jsonArray)
                            resultList.Add(DeserializeObject(arrayValue, innerType));
                    }
                    else
                    {   // if single element

                        Type genericType = typeof(List<>).MakeGenericType(innerType);

                        resultList = (IList)ConstructorCache[genericType](1);
                        resultList.Add(DeserializeObject(value, innerType));
                    }
                    return resultList;
                }
            }
            // A null here means "not a collection", not an empty result.
            return null;
        }

        /// <summary>
        /// Enums are written by name; a value with no matching name is written as its number, and a
        /// combination of flags as a comma-separated list of names.
        /// </summary>
        protected override object SerializeEnum(Enum p)
        {
            return p.ToString();
        }

        /// <summary>
        /// Names with no uppercase letter are passed to the base mapping; all others are converted
        /// to snake case, and only while the flag is set.
        /// </summary>
        protected override string MapClrMemberNameToJsonFieldName(string clrPropertyName)
        {
            if (ConvertToNetworkPropertyName)
            {
                if (IsNetworkPropertyName(clrPropertyName))
                    return base.MapClrMemberNameToJsonFieldName(clrPropertyName);

                return ConvertNetworkPropertyName(clrPropertyName);
            }
            return base.MapClrMemberNameToJsonFieldName(clrPropertyName);
        }

        /// <summary>
        /// Returns true for any name with no uppercase letter, including an empty name and names
        /// made of digits and underscores.
        /// </summary>
        static bool IsNetworkPropertyName(string propertyName)
        {
            for (var i = 0; i < propertyName.Length; i++)
            {
                if (char.IsUpper(propertyName[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lowercases each uppercase letter and puts an underscore before it unless it is the first
        /// character or follows another uppercase letter. "PlayerName" gives "player_name",
        /// "userID" gives "user_id" and "HTTPCode" gives "httpcode".
        /// </summary>
        static string ConvertNetworkPropertyName(string propertyName)
        {
            var sb = new StringBuilder(propertyName.Length + 10);
            var wordBreak = false;

            for (var i = 0; i < propertyName.Length; i++)
            {
                if (char.IsUpper(propertyName[i]))
                {
                    // wordBreak is true only right after an uppercase letter, so a run of capitals
                    // stays one word; a digit or lowercase letter resets it, so "Item2Count" gives
                    // "item2_count".
                    if (wordBreak || i == 0)
                    {
                        sb.Append(char.ToLower(propertyName[i]));
                    }
                    else
                    {
                        sb.Append("_");
                        sb.Append(char.ToLower(propertyName[i]));
                    }

                    wordBreak = true;
                }
                else
                {
                    sb.Append(propertyName[i]);
                    wordBreak = false;
                }
            }

            return sb.ToString();
        }
    }


}
