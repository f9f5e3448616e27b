using System.Reflection;

namespace Sandwich.PortfolioManager.Forms
{
    public static class CliObjectExtensions
    {
        /// <summary>
        /// Copies the readable and writable public properties of the source onto a new T. T is a
        /// subclass of the source's type (a CLI row wrapper), so each property is set through the
        /// source type's own declaration. Null gives null.
        /// </summary>
        public static T As<T>(this object source) where T : class, new()
        {
            if (source == null)
                return null;

            var target = new T();
            foreach (var property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && property.DeclaringType!.IsAssignableFrom(typeof(T)))
                    property.SetValue(target, property.GetValue(source));
            }
            return target;
        }
    }
}
