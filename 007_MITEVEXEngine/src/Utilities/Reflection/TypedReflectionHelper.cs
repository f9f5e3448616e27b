/*
 * Caches, once per closed reference type TPoco, compiled getters and setters that move property
 * values as object for every public read-write non-indexed instance property. The static Instance
 * is built during type initialization; its constructor runs Setup, the only code that fills the
 * lists and dictionaries. Callers then ask for a property, getter or setter by position, by name
 * or by PropertyInfo, and invoke the returned delegate with an instance and, for setters, a boxed
 * value.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace MITEVEX.Engine.Utilities.Reflection
{
    /// <summary>
    /// One instance per closed TPoco caches an object-typed getter and setter for every public
    /// non-indexed instance property with both accessors. Properties lacking either accessor are never listed.
    /// </summary>
    public class TypedReflectionHelper<TPoco> where TPoco : class
    {
        /// <summary>
        /// Built by the static initializer, so reflection and compilation happen once per TPoco; if
        /// Setup throws, later Instance access fails with TypeInitializationException.
        /// </summary>
        private static readonly TypedReflectionHelper<TPoco> _instance = new TypedReflectionHelper<TPoco>();
        public static TypedReflectionHelper<TPoco> Instance => _instance;

        /// <summary>
        /// Kept in step with _gettersList and _settersList: the same index in all three names the
        /// same property.
        /// </summary>
        private List<PropertyInfo> _propertiesInfoList = new List<PropertyInfo>();
        /// <summary>
        /// For properties sharing a name, such as a hiding property and the one it hides, only the
        /// first one Setup meets is reachable by name.
        /// </summary>
        private Dictionary<string, PropertyInfo> _propertiesInfo = new Dictionary<string, PropertyInfo>();

        private List<Func<TPoco, object>> _gettersList = new List<Func<TPoco, object>>();
        private Dictionary<PropertyInfo, Func<TPoco, object>> _getters = new Dictionary<PropertyInfo, Func<TPoco, object>>();

        private List<Action<TPoco, object>> _settersList = new List<Action<TPoco, object>>();
        private Dictionary<PropertyInfo, Action<TPoco, object>> _setters = new Dictionary<PropertyInfo, Action<TPoco, object>>();

        private TypedReflectionHelper()
        {
            Setup();
        }

        private void Setup()
        {
            // Indexers are excluded because the built delegates accept only the target and the
            // value, not index arguments.
            foreach (var pi in typeof(TPoco).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                _propertiesInfoList.Add(pi);
                _propertiesInfo.TryAdd(pi.Name, pi);

                var getter = BuildUntypedGetter<TPoco>(pi);
                _gettersList.Add(getter);
                _getters.TryAdd(pi, getter);

                var setter = BuildUntypedSetter<TPoco>(pi);
                _settersList.Add(setter);
                _setters.TryAdd(pi, setter);
            }
        }

        /// <summary>
        /// The caller receives the live cached list; adding or removing entries shifts positions
        /// away from the getter and setter lists.
        /// </summary>
        public List<PropertyInfo> GetPropertyInfosList()
        {
            return _propertiesInfoList;
        }

        public PropertyInfo GetPropertyInfo(int index)
        {
            return _propertiesInfoList[index];
        }

        /// <summary>
        /// A name not in the map, including one differing only in letter case, throws a plain
        /// Exception.
        /// </summary>
        public PropertyInfo GetPropertyInfo(string propertyName)
        {
            if (!_propertiesInfo.TryGetValue(propertyName, out var pi))
            {
                throw new Exception($"ReflectionHelper could not retrieve PropertyInfo for propertyName {propertyName} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type.");
            }

            return pi;
        }

        public Func<TPoco, object> GetGetter(int index)
        {
            return _gettersList[index];
        }

        /// <summary>
        /// PropertyInfo keys come from typeof(TPoco).GetProperties, so lookups should use the
        /// objects this helper hands out.
        /// </summary>
        public Func<TPoco, object> GetGetter(PropertyInfo pi)
        {
            if (!_getters.TryGetValue(pi, out var getter))
            {
                throw new Exception($"ReflectionHelper could not retrieve getter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return getter;
        }

        /// <summary>
        /// Resolves the PropertyInfo by name first, so an unknown name throws from GetPropertyInfo
        /// before the getter dictionary is checked.
        /// </summary>
        public Func<TPoco, object> GetGetter(string propertyName)
        {
            var pi = GetPropertyInfo(propertyName);

            if (!_getters.TryGetValue(pi, out var getter))
            {
                throw new Exception($"ReflectionHelper could not retrieve getter for propertyName {propertyName} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type.");
            }

            return getter;
        }

        public Action<TPoco, object> GetSetter(PropertyInfo pi)
        {
            if (!_setters.TryGetValue(pi, out var setter))
            {
                throw new Exception($"ReflectionHelper could not retrieve setter for propertyName {pi.Name} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type. Properties from derived / inherited types need to be looked up by propertyName.");
            }

            return setter;
        }

        public Action<TPoco, object> GetSetter(string propertyName)
        {
            var pi = GetPropertyInfo(propertyName);

            if (!_setters.TryGetValue(pi, out var setter))
            {
                throw new Exception($"ReflectionHelper could not retrieve setter for propertyName {propertyName} from type {typeof(TPoco).Name}. Check that you are using properties from the relevant type.");
            }

            return setter;
        }

        /// <summary>
        /// Compiles t =&gt; (object)t.Member with the parameter typed as the declaring type;
        /// value-type results are boxed, so a decimal of 2.5 is returned as a boxed decimal.
        /// </summary>
        private Func<T, object> BuildUntypedGetter<T>(MemberInfo memberInfo)
        {
            var targetExp = Expression.Parameter(memberInfo.DeclaringType, "t");
            var memberExpression = Expression.MakeMemberAccess(targetExp, memberInfo);
            var lambda = Expression.Lambda(typeof(Func<T, object>), Expression.Convert(memberExpression, typeof(object)), targetExp);
            return (Func<T, object>)lambda.Compile();
        }

        /// <summary>
        /// Compiles (t, p) =&gt; t.Member = (MemberType)p; for value-type properties the cast is an
        /// unbox, so a boxed int given to a decimal property throws InvalidCastException, and null
        /// throws too.
        /// </summary>
        private Action<T, object> BuildUntypedSetter<T>(MemberInfo memberInfo)
        {
            var targetType = memberInfo.DeclaringType;

            var targetExp = Expression.Parameter(targetType!, "t");
            var propertyExp = Expression.MakeMemberAccess(targetExp, memberInfo);

            var valueExp = Expression.Parameter(typeof(object), "p");
            var convertedValueExp = Expression.Convert(valueExp, GetUnderlyingType(memberInfo));

            var assignExp = Expression.Assign(propertyExp, convertedValueExp);

            var lambda = Expression.Lambda(typeof(Action<T, object>), assignExp, targetExp, valueExp);
            return (Action<T, object>)lambda.Compile();
        }

        /// <summary>
        /// Public, unlike the others here; Setup only supplies PropertyInfo objects, so only the
        /// Property case is hit from this class, and unsupported member kinds throw
        /// ArgumentException.
        /// </summary>
        public Type GetUnderlyingType(MemberInfo member)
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
