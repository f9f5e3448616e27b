/*
 * Maps named values onto objects of a runtime type through delegates emitted with
 * System.Reflection.Emit and cached per type. A static cache holds one TypeMapper per Type, which
 * lazily lists that type's public instance properties and fields as setters and getters. Construct
 * creates an instance through the parameterless constructor. Map fills an object from name/value
 * pairs, from index-based name and value callbacks (sync or async), or from another object's
 * members with matching names. Values set by name pass through GetSetter and then SetValue, which
 * coerces to bool where needed and wraps failures with the member name and both types.
 * TypeMapper<T> forwards to the shared mapper for typeof(T) and casts results to T.
 */
using System.Collections.Concurrent;
using System.Reflection.Emit;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Utilities.Reflection;

public class TypeMapper
{
	/// <summary>
	/// Returns the member name for a position from 0 to valueCount - 1.
	/// </summary>
	public delegate string GetNameDelegate(int index);

	/// <summary>
	/// Receives the member name, the setter's type with Nullable unwrapped, and the position, and
	/// returns the value to assign.
	/// </summary>
	public delegate object GetValueDelegate(string name, Type type, int index);

	public delegate Task<object> GetValueAsyncDelegate(string name, Type type, int index);

	/// <summary>
	/// A write accessor exposed to callers only through ISetter: a name, a member type and an
	/// assignment on an untyped instance.
	/// </summary>
	private abstract class Setter : ISetter
	{
		public abstract string Name { get; }

		public abstract Type Type { get; }

		public abstract void Set(object instance, object value);
	}

	private class PropertySetter : Setter
	{
		private PropertyInfo _propertyInfo;

		private Type _type;

		/// <summary>
		/// Keyed by the instance's runtime type because each emitted setter is a DynamicMethod
		/// owned by that type. An instance of a derived type therefore gets its own delegate.
		/// </summary>
		private ConcurrentDictionary<Type, Action<object, object>> _setters = new ConcurrentDictionary<Type, Action<object, object>>();

		public override string Name { get => _propertyInfo.Name; }

		public PropertySetter(PropertyInfo propertyInfo)
		{
			_propertyInfo = propertyInfo;
		}

		public override void Set(object instance, object value)
		{
			Type type = instance.GetType();
			// The first Set for a given runtime type emits IL. Later calls for that type reuse the
			// cached delegate.
			Action<object, object> action = _setters.GetOrAdd(type, (Type t) => CreateSetter(type, _propertyInfo));
			action(instance, value);
		}

		public override Type Type
		{
			get
			{
				// Computed on first read. Nullable is unwrapped, so an int? property reports int
				// to Coerce and to value callbacks.
				if (_type == null)
				{
					_type = GetUnderlyingType(_propertyInfo.PropertyType);
				}

				return _type;
			}
		}
	}

	/// <summary>
	/// Same per-runtime-type delegate cache as PropertySetter, but the emitted code stores the
	/// field directly.
	/// </summary>
	private class FieldSetter : Setter
	{
		private FieldInfo _fieldInfo;

		private Type _type;

		private ConcurrentDictionary<Type, Action<object, object>> _setters = new ConcurrentDictionary<Type, Action<object, object>>();

		public override string Name { get => _fieldInfo.Name; }

		public FieldSetter(FieldInfo fieldInfo)
		{
			_fieldInfo = fieldInfo;
		}

		public override void Set(object instance, object value)
		{
			Type type = instance.GetType();
			Action<object, object> action = _setters.GetOrAdd(type, (Type t) => CreateSetter(type, _fieldInfo));
			action(instance, value);
		}

		public override Type Type
		{
			get
			{
				if (_type == null)
				{
					_type = GetUnderlyingType(_fieldInfo.FieldType);
				}

				return _type;
			}
		}
	}

	/// <summary>
	/// A read accessor exposed only through IGetter. It returns the member value boxed as object.
	/// </summary>
	private abstract class Getter : IGetter
	{
		public abstract string Name { get; }

		public abstract Type Type { get; }

		public abstract object Get(object instance);
	}

	private class PropertyGetter : Getter
	{
		private PropertyInfo _propertyInfo;

		private Type _type;

		private ConcurrentDictionary<Type, Func<object, object>> _getters = new ConcurrentDictionary<Type, Func<object, object>>();

		public override string Name { get => _propertyInfo.Name; }

		public PropertyGetter(PropertyInfo propertyInfo)
		{
			_propertyInfo = propertyInfo;
		}

		public override object Get(object instance)
		{
			Type type = instance.GetType();
			return _getters.GetOrAdd(type, (Type t) => CreateGetter(type, _propertyInfo))(instance);
		}

		public override Type Type
		{
			get
			{
				if (_type == null)
				{
					_type = GetUnderlyingType(_propertyInfo.PropertyType);
				}

				return _type;
			}
		}
	}

	private class FieldGetter : Getter
	{
		private FieldInfo _fieldInfo;

		private Type _type;

		/// <summary>
		/// Each cached entry here is FieldInfo.GetValue rather than emitted IL.
		/// </summary>
		private ConcurrentDictionary<Type, Func<object, object>> _getters = new ConcurrentDictionary<Type, Func<object, object>>();

		public override string Name { get => _fieldInfo.Name; }

		public FieldGetter(FieldInfo fieldInfo)
		{
			_fieldInfo = fieldInfo;
		}

		public override object Get(object instance)
		{
			Type type = instance.GetType();
			return _getters.GetOrAdd(type, (Type t) => CreateGetter(type, _fieldInfo))(instance);
		}

		public override Type Type
		{
			get
			{
				if (_type == null)
				{
					_type = GetUnderlyingType(_fieldInfo.FieldType);
				}

				return _type;
			}
		}
	}

	private const BindingFlags BindingAttr = BindingFlags.Instance | BindingFlags.Public;

	private Type _type;

	/// <summary>
	/// Created on first access, so a type without a parameterless constructor fails only when
	/// Construct is called. Map and Copy still work for such a type.
	/// </summary>
	private Func<object> _constructor;

	/// <summary>
	/// The index lists keep the order returned by GetMembers. The name dictionaries serve lookups.
	/// CreateSetters and CreateGetters fill each pair together.
	/// </summary>
	private List<Setter> _settersByIndex;

	private Dictionary<string, Setter> _settersByName;

	private List<Getter> _gettersByIndex;

	private Dictionary<string, Getter> _gettersByName;

	private List<IGetter> _gettersWithSetters;

	/// <summary>
	/// Shared by the whole process. One mapper per Type, so its delegate caches are reused by every
	/// caller.
	/// </summary>
	private static ConcurrentDictionary<Type, TypeMapper> _typeMappers = new ConcurrentDictionary<Type, TypeMapper>();

	private Func<object> Constructor
	{
		get
		{
			if (_constructor == null)
			{
				_constructor = CreateConstructor(_type);
			}

			return _constructor;
		}
	}

	/// <summary>
	/// Names are case-sensitive dictionary keys. When a name repeats, for example a member hiding a
	/// base member with new, the first one in GetMembers order is kept.
	/// </summary>
	private void CreateSetters()
	{
		List<Setter> list = new List<Setter>();
		Dictionary<string, Setter> dictionary = new Dictionary<string, Setter>();
		MemberInfo[] members = _type.GetMembers(BindingFlags.Instance | BindingFlags.Public);
		foreach (MemberInfo memberInfo in members)
		{
			PropertyInfo propertyInfo = memberInfo as PropertyInfo;
			// Indexers are skipped because they need index arguments. CanWrite is true for a
			// setter of any visibility, so { get; private set; } qualifies.
			if (propertyInfo != null && propertyInfo.CanWrite && propertyInfo.GetIndexParameters().Length == 0 && !dictionary.ContainsKey(propertyInfo.Name))
			{
				PropertySetter propertySetter = new PropertySetter(propertyInfo);
				list.Add(propertySetter);
				dictionary.Add(propertyInfo.Name, propertySetter);
			}

			FieldInfo fieldInfo = memberInfo as FieldInfo;
			// Every public instance field qualifies. No writability check is made.
			if (fieldInfo != null && !dictionary.ContainsKey(fieldInfo.Name))
			{
				FieldSetter fieldSetter = new FieldSetter(fieldInfo);
				list.Add(fieldSetter);
				dictionary.Add(fieldInfo.Name, fieldSetter);
			}
		}

		// Both are assigned from the same scan, so either lazy accessor fills both.
		_settersByName = dictionary;
		_settersByIndex = list;
	}

	private List<Setter> SettersByIndex
	{
		get
		{
			if (_settersByIndex == null)
			{
				CreateSetters();
			}

			return _settersByIndex;
		}
	}

	private Dictionary<string, Setter> SettersByName
	{
		get
		{
			if (_settersByName == null)
			{
				CreateSetters();
			}

			return _settersByName;
		}
	}

	public IEnumerable<ISetter> Setters => SettersByIndex;

	private void CreateGetters()
	{
		List<Getter> list = new List<Getter>();
		Dictionary<string, Getter> dictionary = new Dictionary<string, Getter>();
		MemberInfo[] members = _type.GetMembers(BindingFlags.Instance | BindingFlags.Public);
		foreach (MemberInfo memberInfo in members)
		{
			PropertyInfo propertyInfo = memberInfo as PropertyInfo;
			// CanRead admits properties with a getter of any visibility. Indexers are skipped here
			// as well.
			if (propertyInfo != null && propertyInfo.CanRead && propertyInfo.GetIndexParameters().Length == 0 && !dictionary.ContainsKey(propertyInfo.Name))
			{
				PropertyGetter propertyGetter = new PropertyGetter(propertyInfo);
				list.Add(propertyGetter);
				dictionary.Add(propertyInfo.Name, propertyGetter);
			}

			FieldInfo fieldInfo = memberInfo as FieldInfo;
			if (fieldInfo != null && !dictionary.ContainsKey(fieldInfo.Name))
			{
				FieldGetter fieldGetter = new FieldGetter(fieldInfo);
				list.Add(fieldGetter);
				dictionary.Add(fieldInfo.Name, fieldGetter);
			}
		}

		_gettersByIndex = list;
		_gettersByName = dictionary;
	}

	private List<Getter> GettersByIndex
	{
		get
		{
			if (_gettersByIndex == null)
			{
				CreateGetters();
			}

			return _gettersByIndex;
		}
	}

	private Dictionary<string, Getter> GettersByName
	{
		get
		{
			if (_gettersByName == null)
			{
				CreateGetters();
			}

			return _gettersByName;
		}
	}

	public IEnumerable<IGetter> Getters => GettersByIndex;

	public IEnumerable<IGetter> GettersWithSetters
	{
		get
		{
			if (_gettersWithSetters == null)
			{
				// Keeps getters whose name also has a setter, in getter order. A get-only property
				// is left out, while { get; private set; } and public fields stay.
				_gettersWithSetters = GettersByIndex.Where((Getter getter) => SettersByName.ContainsKey(getter.Name)).Cast<IGetter>().ToList();
			}

			return _gettersWithSetters;
		}
	}

	/// <summary>
	/// Emits a newobj on the parameterless constructor. skipVisibility lets it reach non-public
	/// constructors. If none exists, GetConstructor yields null and the emit fails, which surfaces
	/// as "Unable to construct type X" with the cause inside.
	/// </summary>
	private static Func<object> CreateConstructor(Type type)
	{
		try
		{
			ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
			DynamicMethod dynamicMethod = new DynamicMethod("CreateObject", MethodAttributes.Public | MethodAttributes.Static, CallingConventions.Standard, typeof(object), null, type, skipVisibility: true);
			ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
			iLGenerator.Emit(OpCodes.Newobj, constructor);
			iLGenerator.Emit(OpCodes.Ret);
			return (Func<object>)dynamicMethod.CreateDelegate(typeof(Func<object>));
		}
		catch (Exception innerException)
		{
			throw new Exception("Unable to construct type " + type.Name, innerException);
		}
	}

	/// <summary>
	/// Emits (instance, value) =&gt; ((DeclaringType)instance).setter((PropertyType)value). The
	/// public set method is preferred, then a non-public one. Owning the DynamicMethod by the
	/// instance type grants it access to that type's members.
	/// </summary>
	private static Action<object, object> CreateSetter(Type type, PropertyInfo propertyInfo)
	{
		MethodInfo methodInfo = propertyInfo.GetSetMethod() ?? propertyInfo.GetSetMethod(nonPublic: true);
		if (methodInfo == null)
		{
			return null;
		}

		Type[] typeArray = new Type[2] { typeof(object), typeof(object) };
		DynamicMethod dynamicMethod = new DynamicMethod("_SetProperty" + propertyInfo.Name + "_", typeof(void), typeArray, type);
		ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Castclass, propertyInfo.DeclaringType);
		iLGenerator.Emit(OpCodes.Ldarg_1);
		// Reference types are cast. Value types use Unbox_Any, which needs a boxed value of
		// exactly that type. A boxed int sent to a long property throws InvalidCastException, and
		// a null value throws NullReferenceException; SetValue wraps both.
		if (propertyInfo.PropertyType.IsClass)
		{
			iLGenerator.Emit(OpCodes.Castclass, propertyInfo.PropertyType);
		}
		else
		{
			iLGenerator.Emit(OpCodes.Unbox_Any, propertyInfo.PropertyType);
		}

		// Callvirt covers virtual and non-virtual instance setters alike.
		iLGenerator.EmitCall(OpCodes.Callvirt, methodInfo, null);
		iLGenerator.Emit(OpCodes.Ret);
		return (Action<object, object>)dynamicMethod.CreateDelegate(typeof(Action<object, object>));
	}

	/// <summary>
	/// Same shape as the property setter, but it ends in Stfld on the field instead of a setter
	/// call.
	/// </summary>
	private static Action<object, object> CreateSetter(Type type, FieldInfo fieldInfo)
	{
		Type[] typeArray = new Type[2] { typeof(object), typeof(object) };
		DynamicMethod dynamicMethod = new DynamicMethod("_SetField" + fieldInfo.Name + "_", typeof(void), typeArray, type);
		ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Castclass, fieldInfo.DeclaringType);
		iLGenerator.Emit(OpCodes.Ldarg_1);
		if (fieldInfo.FieldType.IsClass)
		{
			iLGenerator.Emit(OpCodes.Castclass, fieldInfo.FieldType);
		}
		else
		{
			iLGenerator.Emit(OpCodes.Unbox_Any, fieldInfo.FieldType);
		}

		iLGenerator.Emit(OpCodes.Stfld, fieldInfo);
		iLGenerator.Emit(OpCodes.Ret);
		return (Action<object, object>)dynamicMethod.CreateDelegate(typeof(Action<object, object>));
	}

	/// <summary>
	/// Emits instance =&gt; (object)((DeclaringType)instance).getter(), using the public get method
	/// first, then a non-public one.
	/// </summary>
	private static Func<object, object> CreateGetter(Type type, PropertyInfo propertyInfo)
	{
		MethodInfo methodInfo = propertyInfo.GetGetMethod() ?? propertyInfo.GetGetMethod(nonPublic: true);
		if (methodInfo == null)
		{
			return null;
		}

		Type[] typeArray = new Type[1] { typeof(object) };
		DynamicMethod dynamicMethod = new DynamicMethod("_GetProperty" + propertyInfo.Name + "_", typeof(object), typeArray, type);
		ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
		iLGenerator.DeclareLocal(typeof(object));
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Castclass, propertyInfo.DeclaringType);
		iLGenerator.EmitCall(OpCodes.Callvirt, methodInfo, null);
		// Value-type results are boxed so the return value fits object.
		if (!propertyInfo.PropertyType.IsClass)
		{
			iLGenerator.Emit(OpCodes.Box, propertyInfo.PropertyType);
		}

		iLGenerator.Emit(OpCodes.Ret);
		return (Func<object, object>)dynamicMethod.CreateDelegate(typeof(Func<object, object>));
	}

	private static Func<object, object> CreateGetter(Type type, FieldInfo fieldInfo)
	{
		return fieldInfo.GetValue;
	}

	/// <summary>
	/// Private so that instances come only from GetTypeMapper. No members are scanned here; all
	/// lists are built on first use.
	/// </summary>
	private TypeMapper(Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException("type");
		}

		_type = type;
	}

	public object Construct()
	{
		return Constructor();
	}

	/// <summary>
	/// Constructs the instance, then awaits Map. ConfigureAwait(false) means the continuation does
	/// not return to a captured context.
	/// </summary>
	public async Task<object> AsyncConstruct(int valueCount, GetNameDelegate getName, GetValueAsyncDelegate getValueAsync)
	{
		object result = Constructor();
		await Map(result, valueCount, getName, getValueAsync).ConfigureAwait(false);
		return result;
	}

	public object Construct(int valueCount, GetNameDelegate getName, GetValueDelegate getValue)
	{
		object obj = Constructor();
		Map(obj, valueCount, getName, getValue);
		return obj;
	}

	/// <summary>
	/// Adapts the list to index callbacks. The requested type is ignored and the stored value
	/// passes straight to SetValue. A List argument binds here rather than to the IEnumerable
	/// overload.
	/// </summary>
	public object Construct(IList<KeyValuePair<string, object>> values)
	{
		return Construct(values.Count, (int index) => values[index].Key, (string name, Type type, int index) => values[index].Value);
	}

	public object Construct(IEnumerable<KeyValuePair<string, object>> values)
	{
		object obj = Constructor();
		Map(obj, values);
		return obj;
	}

	public object Construct(object source)
	{
		object obj = Constructor();
		Map(obj, source);
		return obj;
	}

	/// <summary>
	/// Values are fetched one at a time, each awaited before the next. The name is resolved first,
	/// so an unknown name throws before its value callback runs. Members assigned before a failure
	/// keep their new values.
	/// </summary>
	public async Task Map(object destination, int valueCount, GetNameDelegate getName, GetValueAsyncDelegate getValueAsync)
	{
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}

		for (int i = 0; i < valueCount; i++)
		{
			string text = getName(i);
			Setter setter = GetSetter(text);
			var returned = await getValueAsync(text, setter.Type, i).ConfigureAwait(false);
			SetValue(setter, destination, text, returned);
		}
	}

	public void Map(object destination, IList<KeyValuePair<string, object>> values)
	{
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}

		Map(destination, values.Count, (int index) => values[index].Key, (string name, Type type, int index) => values[index].Value);
	}

	/// <summary>
	/// Each pair goes through name lookup and SetValue in turn. An unknown key throws at that pair
	/// and leaves earlier assignments in place.
	/// </summary>
	public void Map(object destination, IEnumerable<KeyValuePair<string, object>> values)
	{
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}

		foreach (KeyValuePair<string, object> value in values)
		{
			SetValue(destination, value.Key, value.Value);
		}
	}

	/// <summary>
	/// Synchronous twin of the async overload: resolve the setter, pass its type to getValue, then
	/// assign through SetValue.
	/// </summary>
	public void Map(object destination, int valueCount, GetNameDelegate getName, GetValueDelegate getValue)
	{
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}

		for (int i = 0; i < valueCount; i++)
		{
			string text = getName(i);
			Setter setter = GetSetter(text);
			SetValue(setter, destination, text, getValue(text, setter.Type, i));
		}
	}

	/// <summary>
	/// Copies by destination setter name from source getters of the same name. Unmatched names on
	/// either side are skipped. With source {Id, Name} and destination {Id, Count}, only Id is
	/// copied and Count keeps its value. No Coerce runs and errors are not wrapped.
	/// </summary>
	public void Map(object destination, object source)
	{
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}

		if (source == null)
		{
			throw new ArgumentNullException("source");
		}

		// The source's runtime type picks its mapper, which may differ from this one.
		TypeMapper typeMapper = GetTypeMapper(source.GetType());
		foreach (KeyValuePair<string, Setter> item in SettersByName)
		{
			if (typeMapper.GettersByName.TryGetValue(item.Key, out var value))
			{
				item.Value.Set(destination, value.Get(source));
			}
		}
	}

	/// <summary>
	/// Exact, case-sensitive lookup. An unknown name throws a plain Exception naming it.
	/// </summary>
	private Setter GetSetter(string name)
	{
		if (!SettersByName.TryGetValue(name, out var value))
		{
			throw new Exception("Unable to map '" + name + "'. No field found on target object.");
		}

		return value;
	}

	/// <summary>
	/// Null skips Coerce and goes straight to the setter, so a reference-type member becomes null.
	/// Passing the string "1" to an int property makes Unbox_Any throw. The wrapped message then
	/// reads "from source type 'System.String' to destination type 'System.Int32'".
	/// </summary>
	private void SetValue(Setter setter, object obj, string name, object value)
	{
		try
		{
			if (value != null)
			{
				value = Coerce(value, setter.Type);
			}

			setter.Set(obj, value);
		}
		catch (Exception innerException)
		{
			// value here is the coerced value if Coerce succeeded, so the reported source type can
			// already be bool.
			throw new Exception($"Unable to map '{name}' from source type '{value?.GetType()?.ToString() ?? "null"}' to destination type '{setter.Type}'. See inner exception.", innerException);
		}
	}

	private Getter GetGetter(string name)
	{
		if (!GettersByName.TryGetValue(name, out var value))
		{
			throw new Exception("Unable to map '" + name + "'. No field found on target object.");
		}

		return value;
	}

	/// <summary>
	/// Wraps any getter failure with the member name and keeps the cause as the inner exception.
	/// </summary>
	private object GetValue(Getter getter, object obj, string name)
	{
		try
		{
			return getter.Get(obj);
		}
		catch (Exception innerException)
		{
			throw new Exception("Unable to map '" + name + "'. See inner exception.", innerException);
		}
	}

	public void SetValue(object obj, string name, object value)
	{
		SetValue(GetSetter(name), obj, name, value);
	}

	public object GetValue(object obj, string name)
	{
		return GetValue(GetGetter(name), obj, name);
	}

	/// <summary>
	/// Only bool destinations are converted: "True" gives true and the int 0 gives false. Every
	/// other value is returned unchanged, so its boxed type must match the member exactly. A string
	/// such as "yes" makes Convert.ToBoolean throw, and SetValue wraps that.
	/// </summary>
	private static object Coerce(object value, Type destinationType)
	{
		if (destinationType == typeof(bool) && value.GetType() != typeof(bool))
		{
			return Convert.ToBoolean(value);
		}

		return value;
	}

	/// <summary>
	/// Unwraps Nullable, so int? becomes int. Any other type is returned as is.
	/// </summary>
	private static Type GetUnderlyingType(Type type)
	{
		if (type.GetTypeInfo().IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
		{
			return Nullable.GetUnderlyingType(type);
		}

		return type;
	}

	public static TypeMapper<T> GetTypeMapper<T>()
	{
		return TypeMapper<T>.Instance;
	}

	/// <summary>
	/// Under a race, two mappers may be built but only one is stored. The constructor does no
	/// scanning, so the spare one costs little.
	/// </summary>
	public static TypeMapper GetTypeMapper(Type type)
	{
		return _typeMappers.GetOrAdd(type, (Type t) => new TypeMapper(t));
	}

	/// <summary>
	/// Uses the destination's runtime type. A null from reaches Map and throws
	/// ArgumentNullException for "source".
	/// </summary>
	public static void Copy(object from, object to)
	{
		if (to == null)
		{
			throw new ArgumentNullException("to");
		}

		GetTypeMapper(to.GetType()).Map(to, from);
	}
}

/// <summary>
/// Typed front for the shared mapper of typeof(T). Each call forwards to it and casts the result to
/// T.
/// </summary>
public class TypeMapper<T>
{
	private TypeMapper _typeMapper;

	private List<IGetter<T>> _getters;

	private List<ISetter<T>> _setters;

	/// <summary>
	/// Static fields are separate for each closed T, so each T has its own instance.
	/// </summary>
	private static TypeMapper<T> _instance;

	internal TypeMapper(TypeMapper typeMapper)
	{
		_typeMapper = typeMapper;
	}

	public T Construct()
	{
		return (T)_typeMapper.Construct();
	}

	public async Task<T> AsyncConstruct(int valueCount, TypeMapper.GetNameDelegate getName, TypeMapper.GetValueAsyncDelegate getValueAsync)
	{
		return (T)(await _typeMapper.AsyncConstruct(valueCount, getName, getValueAsync).ConfigureAwait(false));
	}

	public T Construct(int valueCount, TypeMapper.GetNameDelegate getName, TypeMapper.GetValueDelegate getValue)
	{
		return (T)_typeMapper.Construct(valueCount, getName, getValue);
	}

	public T Construct(IList<KeyValuePair<string, object>> values)
	{
		return (T)_typeMapper.Construct(values);
	}

	public T Construct(IEnumerable<KeyValuePair<string, object>> values)
	{
		return (T)_typeMapper.Construct(values);
	}

	public T Construct(object source)
	{
		return (T)_typeMapper.Construct(source);
	}

	public Task Map(T destination, int valueCount, TypeMapper.GetNameDelegate getName, TypeMapper.GetValueAsyncDelegate getValueAsync)
	{
		return _typeMapper.Map(destination, valueCount, getName, getValueAsync);
	}

	public void Map(T destination, IList<KeyValuePair<string, object>> values)
	{
		_typeMapper.Map(destination, values);
	}

	public void Map(T destination, IEnumerable<KeyValuePair<string, object>> values)
	{
		_typeMapper.Map(destination, values);
	}

	public void Map(T destination, int valueCount, TypeMapper.GetNameDelegate getName, TypeMapper.GetValueDelegate getValue)
	{
		_typeMapper.Map(destination, valueCount, getName, getValue);
	}

	public void Map(T destination, object source)
	{
		_typeMapper.Map(destination, source);
	}

	public void SetValue(T obj, string name, object value)
	{
		_typeMapper.SetValue(obj, name, value);
	}

	public object GetValue(T obj, string name)
	{
		return _typeMapper.GetValue(obj, name);
	}

	public IEnumerable<IGetter<T>> Getters
	{
		get
		{
			if (_getters == null)
			{
				// Wraps the untyped getters once and caches the list, in the same order as the
				// untyped ones.
				_getters = _typeMapper.Getters.Select((getter) => new Getter(getter)).ToList<IGetter<T>>();
			}

			return _getters;
		}
	}

	public IEnumerable<ISetter<T>> Setters
	{
		get
		{
			if (_setters == null)
			{
				_setters = _typeMapper.Setters.Select((setter) => new Setter(setter)).ToList<ISetter<T>>();
			}

			return _setters;
		}
	}

	public static TypeMapper<T> Instance
	{
		get
		{
			if (TypeMapper<T>._instance == null)
			{
				TypeMapper<T>._instance = new TypeMapper<T>(TypeMapper.GetTypeMapper(typeof(T)));
			}

			return TypeMapper<T>._instance;
		}
	}

	/// <summary>
	/// Adapts an untyped IGetter to IGetter&lt;T&gt; by passing the typed instance through
	/// unchanged.
	/// </summary>
	private class Getter : IGetter<T>
	{
		private IGetter _getter;

		public string Name => _getter.Name;

		public Type Type => _getter.Type;

		public Getter(IGetter getter)
		{
			_getter = getter;
		}

		public object Get(T instance)
		{
			return _getter.Get(instance);
		}
	}

	/// <summary>
	/// Adapts an untyped ISetter to ISetter&lt;T&gt;. The name, type and assignment all come from
	/// the wrapped setter.
	/// </summary>
	private class Setter : ISetter<T>
	{
		private ISetter _setter;

		public string Name => _setter.Name;

		public Type Type => _setter.Type;

		public Setter(ISetter setter)
		{
			_setter = setter;
		}

		public void Set(T instance, object value)
		{
			_setter.Set(instance, value);
		}
	}
}
