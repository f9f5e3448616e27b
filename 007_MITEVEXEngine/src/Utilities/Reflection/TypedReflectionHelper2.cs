/*
 * Caches strongly typed compiled getters and setters for TPoco's public read-write non-indexed
 * instance properties, with one getter dictionary and one setter dictionary per supported type:
 * string, decimal, decimal?, int and MyEnum. Setup runs once from the static Instance initializer
 * and throws on any other property type, so Instance is usable only for types whose every such
 * property is one of these five. TransferAllProperties walks the cached property list and, for
 * each entry, picks the dictionary pair matching its type, reads from the source and writes to the
 * destination without boxing. All getter and setter lookups are keyed by the PropertyInfo objects
 * in that list.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace MITEVEX.Engine.Utilities.Reflection
{
    public class TypedReflectionHelper2<TPoco>
    {
        /// <summary>
        /// Created during type initialization, so Setup's "Unknown type" exception for an
        /// unsupported property surfaces as TypeInitializationException on the first use of
        /// Instance.
        /// </summary>
        private static readonly TypedReflectionHelper2<TPoco> _instance = new TypedReflectionHelper2<TPoco>();
        public static TypedReflectionHelper2<TPoco> Instance => _instance;

        /// <summary>
        /// Fixes the order TransferAllProperties copies in; it holds every listed property,
        /// including ones whose names collide.
        /// </summary>
        private List<PropertyInfo> _propertyInfosList = new List<PropertyInfo>();
        /// <summary>
        /// Keyed by name with TryAdd, so for two properties with the same name, as when one hides
        /// another, only the first reaches this map.
        /// </summary>
        private Dictionary<string, PropertyInfo> _propertyInfos = new Dictionary<string, PropertyInfo>();

        /// <summary>
        /// Each listed property is stored in exactly one getter dictionary and one setter
        /// dictionary, chosen by its exact PropertyType in Setup.
        /// </summary>
        private Dictionary<PropertyInfo, Func<TPoco, string>> _gettersString = new Dictionary<PropertyInfo, Func<TPoco, string>>();
        private Dictionary<PropertyInfo, Func<TPoco, decimal>> _gettersDecimal = new Dictionary<PropertyInfo, Func<TPoco, decimal>>();
        private Dictionary<PropertyInfo, Func<TPoco, decimal?>> _gettersNullableDecimal = new Dictionary<PropertyInfo, Func<TPoco, decimal?>>();
        private Dictionary<PropertyInfo, Func<TPoco, int>> _gettersInt = new Dictionary<PropertyInfo, Func<TPoco, int>>();
        private Dictionary<PropertyInfo, Func<TPoco, MyEnum>> _gettersMyEnum = new Dictionary<PropertyInfo, Func<TPoco, MyEnum>>();

        private Dictionary<PropertyInfo, Action<TPoco, string>> _settersString = new Dictionary<PropertyInfo, Action<TPoco, string>>();
        private Dictionary<PropertyInfo, Action<TPoco, decimal>> _settersDecimal = new Dictionary<PropertyInfo, Action<TPoco, decimal>>();
        private Dictionary<PropertyInfo, Action<TPoco, decimal?>> _settersNullableDecimal = new Dictionary<PropertyInfo, Action<TPoco, decimal?>>();
        private Dictionary<PropertyInfo, Action<TPoco, int>> _settersInt = new Dictionary<PropertyInfo, Action<TPoco, int>>();
        private Dictionary<PropertyInfo, Action<TPoco, MyEnum>> _settersMyEnum = new Dictionary<PropertyInfo, Action<TPoco, MyEnum>>();

        private TypedReflectionHelper2()
        {
            Setup();
        }

        private void Setup()
        {
            // Same filter as the object-typed helpers: both accessors required, indexers skipped.
            foreach (var pi in typeof(TPoco).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0))
            {
                _propertyInfosList.Add(pi);
                _propertyInfos.TryAdd(pi.Name, pi);

                // Types are compared exactly, so a long or an int? property matches none of these
                // branches and reaches the throw below.
                if (pi.PropertyType == typeof(string))
                {
                    // TProperty equals the property type here, so the compiled delegate returns
                    // the string itself with no conversion step.
                    var getterString = BuildTypedGetter<TPoco, string>(pi);
                    _gettersString.TryAdd(pi, getterString);

                    var setterString = BuildTypedSetter<TPoco, string>(pi);
                    _settersString.TryAdd(pi, setterString);
                }
                else if (pi.PropertyType == typeof(decimal))
                {
                    // Decimal values are read and written as decimal, not as boxed object, unlike
                    // the object-typed helpers.
                    var getterDecimal = BuildTypedGetter<TPoco, decimal>(pi);
                    _gettersDecimal.TryAdd(pi, getterDecimal);

                    var setterDecimal = BuildTypedSetter<TPoco, decimal>(pi);
                    _settersDecimal.TryAdd(pi, setterDecimal);
                }
                else if (pi.PropertyType == typeof(decimal?))
                {
                    // Checked separately from decimal because typeof(decimal?) is
                    // Nullable<decimal>, a distinct type, so each gets its own delegates.
                    var getterNullableDecimal = BuildTypedGetter<TPoco, decimal?>(pi);
                    _gettersNullableDecimal.TryAdd(pi, getterNullableDecimal);

                    var setterNullableDecimal = BuildTypedSetter<TPoco, decimal?>(pi);
                    _settersNullableDecimal.TryAdd(pi, setterNullableDecimal);
                }
                else if (pi.PropertyType == typeof(int))
                {
                    var getterInt = BuildTypedGetter<TPoco, int>(pi);
                    _gettersInt.TryAdd(pi, getterInt);

                    var setterInt = BuildTypedSetter<TPoco, int>(pi);
                    _settersInt.TryAdd(pi, setterInt);
                }
                else if (pi.PropertyType == typeof(MyEnum))
                {
                    var getterMyEnum = BuildTypedGetter<TPoco, MyEnum>(pi);
                    _gettersMyEnum.TryAdd(pi, getterMyEnum);

                    var setterMyEnum = BuildTypedSetter<TPoco, MyEnum>(pi);
                    _settersMyEnum.TryAdd(pi, setterMyEnum);
                }
                else
                {
                    // Aborts Setup on the first unsupported property, leaving the collections
                    // partly filled, though the failed type initialization stops Instance from
                    // being used anyway.
                    throw new Exception("Unknown type: " + pi.PropertyType.Name);
                }
            }
        }

        /// <summary>
        /// Copies string, decimal, decimal?, int and MyEnum properties from source to destination in
        /// list order, reading then writing one property at a time. Properties of other types are
        /// left as they are on destination. Strings are copied by reference, so both objects share
        /// the same string. If at least one property is copied, a null source or destination throws
        /// NullReferenceException.
        /// </summary>
        public void TransferAllProperties(TPoco source, TPoco destination)
        {
            // Each property is read from source and written to destination before the next one
            // starts; if a getter or setter throws midway, the properties already copied stay
            // written on destination.
            foreach (var pi in _propertyInfosList)
            {
                // The branch order here mirrors Setup, so each property looks up the dictionary
                // Setup stored it in.
                if (pi.PropertyType == typeof(string))
                {
                    var getterString = GetStringGetter(pi);
                    var value = getterString.Invoke(source);

                    var setterString = GetStringSetter(pi);
                    setterString.Invoke(destination, value);
                }
                else if (pi.PropertyType == typeof(decimal))
                {
                    var getterString = GetDecimalGetter(pi);
                    var value = getterString.Invoke(source);

                    var setterString = GetDecimalSetter(pi);
                    setterString.Invoke(destination, value);
                }
                else if (pi.PropertyType == typeof(decimal?))
                {
                    var getterString = GetNullableDecimalGetter(pi);
                    // A null on source is copied as null, overwriting whatever destination held;
                    // for example source null and destination 7.5 leaves destination null.
                    var value = getterString.Invoke(source);

                    var setterString = GetNullableDecimalSetter(pi);
                    setterString.Invoke(destination, value);
                }
                else if (pi.PropertyType == typeof(int))
                {
                    // Uses the indexers directly, so a missing key would throw
                    // KeyNotFoundException instead of the descriptive message the Get helpers
                    // give.
                    var value = _gettersInt[pi].Invoke(source);
                    _settersInt[pi].Invoke(destination, value);
                }
                else if (pi.PropertyType == typeof(MyEnum))
                {
                    // MyEnum values are copied as-is through the typed delegates, with no range or
                    // defined-value check.
                    var getterMyEnum = GetMyEnumGetter(pi);
                    var value = getterMyEnum.Invoke(source);

                    var setterMyEnum = GetMyEnumSetter(pi);
                    setterMyEnum.Invoke(destination, value);
                }
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by a caller alter what TransferAllProperties
        /// copies and in what order.
        /// </summary>
        public List<PropertyInfo> GetPropertyInfosList()
        {
            return _propertyInfosList;
        }

        /// <summary>
        /// Case-sensitive match through the dictionary's default comparer; a missing name throws
        /// rather than returning null.
        /// </summary>
        public PropertyInfo GetPropertyInfo(string propertyName)
        {
            if (!_propertyInfos.TryGetValue(propertyName, out var pi))
            {
                throw new Exception($"ReflectionHelper could not retrieve PropertyInfo for propertyName {propertyName} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type.");
            }

            return pi;
        }

        /// <summary>
        /// TransferAllProperties calls this only after checking the type, and Setup stored every
        /// string property here, so lookups for listed string properties succeed; a PropertyInfo
        /// not taken from this helper may not match a key.
        /// </summary>
        private Func<TPoco, string> GetStringGetter(PropertyInfo pi)
        {
            if (!_gettersString.TryGetValue(pi, out var getter))
            {
                throw new Exception($"ReflectionHelper could not retrieve getter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return getter;
        }

        /// <summary>
        /// Same lookup pattern as the string getter, over the decimal dictionary only; a decimal?
        /// property is not found here.
        /// </summary>
        private Func<TPoco, decimal> GetDecimalGetter(PropertyInfo pi)
        {
            if (!_gettersDecimal.TryGetValue(pi, out var getter))
            {
                throw new Exception($"ReflectionHelper could not retrieve getter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return getter;
        }

        private Func<TPoco, decimal?> GetNullableDecimalGetter(PropertyInfo pi)
        {
            if (!_gettersNullableDecimal.TryGetValue(pi, out var getter))
            {
                throw new Exception($"ReflectionHelper could not retrieve getter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return getter;
        }

        private Func<TPoco, MyEnum> GetMyEnumGetter(PropertyInfo pi)
        {
            if (!_gettersMyEnum.TryGetValue(pi, out var getter))
            {
                throw new Exception($"ReflectionHelper could not retrieve getter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return getter;
        }

        /// <summary>
        /// The delegate assigns the given reference directly, so a null string is written as null.
        /// </summary>
        private Action<TPoco, string> GetStringSetter(PropertyInfo pi)
        {
            if (!_settersString.TryGetValue(pi, out var setter))
            {
                throw new Exception($"ReflectionHelper could not retrieve setter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return setter;
        }

        private Action<TPoco, decimal> GetDecimalSetter(PropertyInfo pi)
        {
            if (!_settersDecimal.TryGetValue(pi, out var setter))
            {
                throw new Exception($"ReflectionHelper could not retrieve setter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return setter;
        }

        private Action<TPoco, decimal?> GetNullableDecimalSetter(PropertyInfo pi)
        {
            if (!_settersNullableDecimal.TryGetValue(pi, out var setter))
            {
                throw new Exception($"ReflectionHelper could not retrieve setter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return setter;
        }

        private Action<TPoco, MyEnum> GetMyEnumSetter(PropertyInfo pi)
        {
            if (!_settersMyEnum.TryGetValue(pi, out var setter))
            {
                throw new Exception($"ReflectionHelper could not retrieve setter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return setter;
        }

        /// <summary>
        /// Compiles t =&gt; (TProperty)t.Member; because Setup picks TProperty equal to the
        /// property type, the Convert changes nothing at runtime and no boxing occurs.
        /// </summary>
        private Func<T, TProperty> BuildTypedGetter<T, TProperty>(MemberInfo memberInfo)
        {
            var targetExp = Expression.Parameter(memberInfo.DeclaringType, "t");
            var memberExpression = Expression.MakeMemberAccess(targetExp, memberInfo);
            var lambda = Expression.Lambda(typeof(Func<T, TProperty>), Expression.Convert(memberExpression, typeof(TProperty)), targetExp);
            return (Func<T, TProperty>)lambda.Compile();
        }

        /// <summary>
        /// Compiles (t, p) =&gt; t.Member = (PropertyType)p with p typed as TProperty; since both
        /// types match in every call from Setup, a decimal 3.5m is assigned as 3.5m with no
        /// unboxing step.
        /// </summary>
        private Action<T0, TProperty> BuildTypedSetter<T0, TProperty>(MemberInfo memberInfo)
        {
            var targetType = memberInfo.DeclaringType;

            var targetExp = Expression.Parameter(targetType!, "t");
            var propertyExp = Expression.MakeMemberAccess(targetExp, memberInfo);

            var valueExp = Expression.Parameter(typeof(TProperty), "p");
            var convertedValueExp = Expression.Convert(valueExp, GetUnderlyingType(memberInfo));

            var assignExp = Expression.Assign(propertyExp, convertedValueExp);

            var lambda = Expression.Lambda(typeof(Action<T0, TProperty>), assignExp, targetExp, valueExp);
            return (Action<T0, TProperty>)lambda.Compile();
        }

        /// <summary>
        /// Setup passes only PropertyInfo objects, so only the Property case is taken here; other
        /// member kinds throw ArgumentException.
        /// </summary>
        private Type GetUnderlyingType(MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Event:
                    return ((EventInfo)member).EventHandlerType;
                case MemberTypes.Field:
                    return ((FieldInfo)member).FieldType;
                case MemberTypes.Method:
                    return ((MethodInfo)member).ReturnType;
                case MemberTypes.Property:
                    return ((PropertyInfo)member).PropertyType;
                default:
                    throw new ArgumentException("Input MemberInfo must be if type EventInfo, FieldInfo, MethodInfo, or PropertyInfo");
            }
        }
    }
}
