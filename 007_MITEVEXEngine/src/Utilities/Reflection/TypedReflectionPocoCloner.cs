/*
 * Copies the readable and writable public instance properties of one TPoco object onto another,
 * using typed delegates built once per closed type instead of reflection calls per copy. The
 * static constructor creates the single instance, and its constructor runs Setup to scan the
 * properties and store a getter and setter for each one in the maps for that property's type.
 * Clone walks the stored property list in order and passes each source value straight to the
 * destination. Only string, decimal, nullable decimal and MyEnum properties are supported, and any
 * other type makes Setup throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MITEVEX.Engine.Utilities.Reflection
{
    /// <summary>
    /// Each closed generic type has its own static instance and its own maps, so the property scan
    /// runs once per TPoco.
    /// </summary>
    public class TypedReflectionPocoCloner<TPoco>
    {
        private static readonly TypedReflectionPocoCloner<TPoco> _instance;
        public static TypedReflectionPocoCloner<TPoco> Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The runtime runs this once per closed type, before Instance is first used, so no locking
        /// is needed. If Setup throws here, that access and every later one for the same TPoco fail
        /// with TypeInitializationException.
        /// </summary>
        static TypedReflectionPocoCloner()
        {
            _instance = new TypedReflectionPocoCloner<TPoco>();
        }

        /// <summary>
        /// Holds properties in the order GetProperties returned them, including any that share a
        /// name. Clone iterates this list, not the dictionaries.
        /// </summary>
        private List<PropertyInfo> _propertyInfosList = new List<PropertyInfo>();
        /// <summary>
        /// TryAdd keeps the first property seen for a name and silently skips any later one with
        /// the same name.
        /// </summary>
        private Dictionary<string, PropertyInfo> _propertyInfos = new Dictionary<string, PropertyInfo>();
        /// <summary>
        /// Getter and setter maps are keyed by the PropertyInfo objects captured in Setup. Each
        /// property goes into exactly one getter map and the matching setter map, chosen by its
        /// exact PropertyType.
        /// </summary>
        private Dictionary<PropertyInfo, Func<TPoco, string>> _gettersString = new Dictionary<PropertyInfo, Func<TPoco, string>>();
        private Dictionary<PropertyInfo, Func<TPoco, decimal>> _gettersDecimal = new Dictionary<PropertyInfo, Func<TPoco, decimal>>();
        private Dictionary<PropertyInfo, Func<TPoco, decimal?>> _gettersNullableDecimal = new Dictionary<PropertyInfo, Func<TPoco, decimal?>>();
        private Dictionary<PropertyInfo, Func<TPoco, MyEnum>> _gettersMyEnum = new Dictionary<PropertyInfo, Func<TPoco, MyEnum>>();

        private Dictionary<PropertyInfo, Action<TPoco, string>> _settersString = new Dictionary<PropertyInfo, Action<TPoco, string>>();
        private Dictionary<PropertyInfo, Action<TPoco, decimal>> _settersDecimal = new Dictionary<PropertyInfo, Action<TPoco, decimal>>();
        private Dictionary<PropertyInfo, Action<TPoco, decimal?>> _settersNullableDecimal = new Dictionary<PropertyInfo, Action<TPoco, decimal?>>();
        private Dictionary<PropertyInfo, Action<TPoco, MyEnum>> _settersMyEnum = new Dictionary<PropertyInfo, Action<TPoco, MyEnum>>();

        private TypedReflectionPocoCloner()
        {
            Setup();
        }

        private void Setup()
        {
            // Both GetGetMethod and GetSetMethod must be non-null, which drops properties with a
            // non-public accessor even when CanRead or CanWrite is true. Indexers are dropped
            // because the delegates take no index argument.
            var properties = typeof(TPoco).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.CanRead && p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
            foreach (var pi in properties)
            {
                // The property is recorded before its type is checked, but an unsupported type
                // throws inside the static constructor, so no partly set-up instance is ever
                // assigned to _instance.
                _propertyInfosList.Add(pi);
                _propertyInfos.TryAdd(pi.Name, pi);

                // The type match is exact: nullable decimal does not match decimal, and any enum
                // other than MyEnum falls through to the throw.
                if (pi.PropertyType == typeof(string))
                {
                    var getter = BuildTypedGetter<TPoco, string>(pi);
                    _gettersString.TryAdd(pi, getter);
                    var setter = BuildTypedSetter<TPoco, string>(pi);
                    _settersString.TryAdd(pi, setter);
                }
                else if (pi.PropertyType == typeof(decimal))
                {
                    var getter = BuildTypedGetter<TPoco, decimal>(pi);
                    _gettersDecimal.TryAdd(pi, getter);
                    var setter = BuildTypedSetter<TPoco, decimal>(pi);
                    _settersDecimal.TryAdd(pi, setter);
                }
                else if (pi.PropertyType == typeof(decimal?))
                {
                    var getter = BuildTypedGetter<TPoco, decimal?>(pi);
                    _gettersNullableDecimal.TryAdd(pi, getter);
                    var setter = BuildTypedSetter<TPoco, decimal?>(pi);
                    _settersNullableDecimal.TryAdd(pi, setter);
                }
                else if (pi.PropertyType == typeof(MyEnum))
                {
                    var getter = BuildTypedGetter<TPoco, MyEnum>(pi);
                    _gettersMyEnum.TryAdd(pi, getter);
                    var setter = BuildTypedSetter<TPoco, MyEnum>(pi);
                    _settersMyEnum.TryAdd(pi, setter);
                }
                else
                {
                    throw new Exception("Unknown type in " + GetType() + ". Developer need to come and expand this.");
                }
            }
        }

        /// <summary>
        /// Matches names with the dictionary's default case-sensitive comparison. An unknown name
        /// throws rather than returning null.
        /// </summary>
        private PropertyInfo GetPropertyInfo(string propertyName)
        {
            PropertyInfo pi;
            if (!_propertyInfos.TryGetValue(propertyName, out pi))
            {
                throw new Exception("ReflectionHelper could not retrieve PropertyInfo for propertyName " + propertyName + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type.");
            }
            return pi;
        }

        private Func<T, TProperty> BuildTypedGetter<T, TProperty>(PropertyInfo propertyInfo)
        {
            // Binds the public get accessor as an open instance delegate, so the Func's first
            // argument is the object being read. Later calls skip PropertyInfo.GetValue and
            // boxing.
            return (Func<T, TProperty>)Delegate.CreateDelegate(typeof(Func<T, TProperty>), propertyInfo.GetGetMethod());
        }

        private Action<T0, TProperty> BuildTypedSetter<T0, TProperty>(PropertyInfo propertyInfo)
        {
            // Binds the set accessor the same way: the first argument is the target object and the
            // second is the value assigned.
            return (Action<T0, TProperty>)Delegate.CreateDelegate(typeof(Action<T0, TProperty>), propertyInfo.GetSetMethod());
        }

        /// <summary>
        /// Copies shallowly: decimals and enums are copied by value, while strings are the same
        /// references. Setters run in list order, so if one setter changes another property, a
        /// later assignment overwrites that change. If TPoco has no qualifying properties,
        /// destination is left unchanged.
        /// </summary>
        public void Clone(TPoco source, TPoco destination)
        {
            // The branch order mirrors Setup, so each property looks in the same maps it was
            // stored in.
            foreach(var pi in _propertyInfosList)
            {
                if (pi.PropertyType == typeof(string))
                {
                    var getter = GetStringGetter(pi);
                    var val = getter(source);
                    var setter = GetStringSetter(pi);
                    setter(destination, val);
                }
                else if (pi.PropertyType == typeof(decimal))
                {
                    var getter = GetDecimalGetter(pi);
                    var val = getter(source);
                    var setter = GetDecimalSetter(pi);
                    setter(destination, val);
                }
                else if (pi.PropertyType == typeof(decimal?))
                {
                    var getter = GetNullableDecimalGetter(pi);
                    // A null source value is passed through, so the destination property becomes
                    // null too.
                    var val = getter(source);
                    var setter = GetNullableDecimalSetter(pi);
                    setter(destination, val);
                }
                else if (pi.PropertyType == typeof(MyEnum))
                {
                    var getter = GetMyEnumGetter(pi);
                    var val = getter(source);
                    var setter = GetMyEnumSetter(pi);
                    setter(destination, val);
                }
                else
                {
                    throw new Exception("Unknown PropertyType in " + GetType() + ". Developer need to come and expand this.");
                }
            }
        }

        /// <summary>
        /// The lookup relies on PropertyInfo equality, so the argument must be one of the objects
        /// captured in Setup. Clone passes those objects from _propertyInfosList.
        /// </summary>
        private Func<TPoco, string> GetStringGetter(PropertyInfo pi)
        {
            Func<TPoco, string> getter;
            if (!_gettersString.TryGetValue(pi, out getter))
            {
                throw new Exception("ReflectionHelper could not retrieve getter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return getter;
        }

        private Func<TPoco, decimal> GetDecimalGetter(PropertyInfo pi)
        {
            Func<TPoco, decimal> getter;
            if (!_gettersDecimal.TryGetValue(pi, out getter))
            {
                throw new Exception("ReflectionHelper could not retrieve getter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return getter;
        }

        private Func<TPoco, decimal?> GetNullableDecimalGetter(PropertyInfo pi)
        {
            Func<TPoco, decimal?> getter;
            if (!_gettersNullableDecimal.TryGetValue(pi, out getter))
            {
                throw new Exception("ReflectionHelper could not retrieve getter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return getter;
        }

        private Func<TPoco, MyEnum> GetMyEnumGetter(PropertyInfo pi)
        {
            Func<TPoco, MyEnum> getter;
            if (!_gettersMyEnum.TryGetValue(pi, out getter))
            {
                throw new Exception("ReflectionHelper could not retrieve getter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return getter;
        }

        /// <summary>
        /// Each setter is stored under the same PropertyInfo key as its getter, in the setter map
        /// for the same type.
        /// </summary>
        private Action<TPoco, string> GetStringSetter(PropertyInfo pi)
        {
            Action<TPoco, string> setter;
            if (!_settersString.TryGetValue(pi, out setter))
            {
                throw new Exception("ReflectionHelper could not retrieve setter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return setter;
        }

        private Action<TPoco, decimal> GetDecimalSetter(PropertyInfo pi)
        {
            Action<TPoco, decimal> setter;
            if (!_settersDecimal.TryGetValue(pi, out setter))
            {
                throw new Exception("ReflectionHelper could not retrieve setter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return setter;
        }

        private Action<TPoco, decimal?> GetNullableDecimalSetter(PropertyInfo pi)
        {
            Action<TPoco, decimal?> setter;
            if (!_settersNullableDecimal.TryGetValue(pi, out setter))
            {
                throw new Exception("ReflectionHelper could not retrieve setter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return setter;
        }

        /// <summary>
        /// To support a new property type, add a getter map, a setter map, a branch in both Setup
        /// and Clone, and a getter and setter lookup like these.
        /// </summary>
        private Action<TPoco, MyEnum> GetMyEnumSetter(PropertyInfo pi)
        {
            Action<TPoco, MyEnum> setter;
            if (!_settersMyEnum.TryGetValue(pi, out setter))
            {
                throw new Exception("ReflectionHelper could not retrieve setter for propertyName " + pi.Name + " from type " + typeof(TPoco).Name + ". Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }
            return setter;
        }
    }
}
