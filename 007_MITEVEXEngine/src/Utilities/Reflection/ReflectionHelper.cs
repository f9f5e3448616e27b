/*
 * Builds, once per closed TPoco, compiled delegates that read and write its public read-write
 * non-indexed instance properties through object-typed values, so callers avoid
 * PropertyInfo.GetValue and SetValue. The static Instance is created during type initialization,
 * and its constructor runs Setup, which walks the properties once and fills three parallel lists
 * and three dictionaries. Callers then fetch a property, its getter or its setter by list index,
 * by name or by PropertyInfo. Nothing writes to the cached collections after Setup.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace MITEVEX.Engine.Utilities.Reflection
{
    /// <summary>
    /// One instance per closed TPoco caches a compiled getter and setter for every public non-indexed instance
    /// property that has both a get and a set accessor. Read-only and write-only properties are
    /// never listed.
    /// </summary>
    public class ReflectionHelper<TPoco>
    {
        /// <summary>
        /// Created by the static field initializer, so Setup runs at most once per closed TPoco; an
        /// exception thrown there surfaces as TypeInitializationException when Instance is first
        /// touched.
        /// </summary>
        private static readonly ReflectionHelper<TPoco> _instance = new ReflectionHelper<TPoco>();
        public static ReflectionHelper<TPoco> Instance => _instance;

        /// <summary>
        /// Index i here, in _gettersList and in _settersList refers to the same property, because
        /// Setup appends to all three in one loop pass.
        /// </summary>
        private List<PropertyInfo> _propertiesInfoList = new List<PropertyInfo>();
        /// <summary>
        /// When two listed properties share a name, as when one hides another, TryAdd keeps the
        /// first, while both stay in the lists.
        /// </summary>
        private Dictionary<string, PropertyInfo> _propertiesInfo = new Dictionary<string, PropertyInfo>();

        private List<Func<TPoco, object>> _gettersList = new List<Func<TPoco, object>>();
        private Dictionary<PropertyInfo, Func<TPoco, object>> _getters = new Dictionary<PropertyInfo, Func<TPoco, object>>();

        private List<Action<TPoco, object>> _settersList = new List<Action<TPoco, object>>();
        private Dictionary<PropertyInfo, Action<TPoco, object>> _setters = new Dictionary<PropertyInfo, Action<TPoco, object>>();

        private ReflectionHelper()
        {
            Setup();
        }

        private void Setup()
        {
            // Properties lacking either accessor, and indexers, are skipped because each delegate
            // built below needs both a readable and an assignable member taking only the target
            // instance.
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
        /// Returns the cached list itself, not a copy; changing it would break its index alignment
        /// with _gettersList and _settersList.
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
        /// Matching uses the dictionary's default case-sensitive string comparer, and a miss throws
        /// instead of returning null.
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
        /// Keys are the PropertyInfo objects Setup got from typeof(TPoco).GetProperties, so pass
        /// objects taken from this helper, such as from GetPropertyInfosList.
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
        /// The name is resolved first, so an unknown name fails with the PropertyInfo message
        /// before the getter lookup runs.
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
        /// Compiles t =&gt; (object)t.Member once, with the parameter typed as the member's
        /// declaring type; Convert boxes value-type results, so an int property holding 5 comes
        /// back as a boxed int.
        /// </summary>
        private Func<T, object> BuildUntypedGetter<T>(MemberInfo memberInfo)
        {
            var targetExp = Expression.Parameter(memberInfo.DeclaringType, "t");
            var memberExpression = Expression.MakeMemberAccess(targetExp, memberInfo);
            var lambda = Expression.Lambda(typeof(Func<T, object>), Expression.Convert(memberExpression, typeof(object)), targetExp);
            return (Func<T, object>)lambda.Compile();
        }

        /// <summary>
        /// Compiles (t, p) =&gt; t.Member = (MemberType)p. For a value-type property the Convert
        /// unboxes, so a boxed long passed to an int property throws InvalidCastException rather
        /// than converting, and a null also throws.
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
        /// Setup passes only PropertyInfo objects, so the Property case is the one used here;
        /// constructors and other member kinds throw ArgumentException.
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
