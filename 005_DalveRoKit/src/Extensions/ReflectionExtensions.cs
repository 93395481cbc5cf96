/*
 * Reads and calls members of arbitrary objects by name through System.Reflection: constants,
 * static and private fields, properties, string indexers, and methods with or without arguments.
 * The typed getters cast the reflected value straight to T, so a missing member or a wrong type
 * surfaces as an exception. The GetString, ReturnString and ReturnBoolean wrappers only guard
 * against a null target. CloneFrom and Nullify walk every property or field of an object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalveRo.Kit.Extensions
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Extract all the public constant string fields in a class
        /// Source: https://stackoverflow.com/a/10262327
        /// </summary>
        public static IEnumerable<T> GetPublicConstantValues<T>(this Type type)
        {
            // IsLiteral without IsInitOnly keeps const fields and drops static readonly ones.
            // OfType<T> then filters by value, so with T=string any int constants are dropped.
            return type
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(fi => fi.IsLiteral && !fi.IsInitOnly)
                .Select(x => x.GetRawConstantValue())
                .OfType<T>()
                .ToArray();
        }
        
        public static string GetStaticField(this Type type, string name)
        {
            var field = type.GetField(name, BindingFlags.Public | BindingFlags.Static);
            var value = field.GetValue(name);
            return value as string;
        }

        public static T GetField<T>(this object obj, string name)
        {
            // Looks only at non-public instance fields visible on the runtime type, so private
            // fields declared in base classes are not found.
            return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        public static T GetValue<T>(this object obj, string name)
        {
            return (T)obj.GetType().GetProperty(name).GetValue(obj, null);
        }

        public static T GetValueByIndex<T>(this object obj, string name)
        {
            // Targets an indexer that takes a single string. Types without one yield default(T)
            // rather than throwing.
            var prop = obj.GetType().GetProperty("Item", new[] { typeof(string) });
            return prop == null ? default(T) : (T)prop.GetValue(obj, new object[] { name });
        }

        public static T Invoke<T>(this object obj, string name)
        {
            // Exceptions thrown by the invoked method arrive wrapped in a
            // TargetInvocationException.
            return (T)obj.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, obj, null);
        }

        public static object Invoke(this object obj, string name, params object[] args)
        {
            return obj.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, obj, args);
        }
        
        public static string GetString(this object obj, string name)
        {
            return obj?.GetValue<string>(name);
        }

        public static string GetStringByIndex(this object obj, string name)
        {
            return obj?.GetValueByIndex<string>(name);
        }

        public static int GetInt32(this object obj, string name)
        {
            return obj.GetValue<int>(name);
        }

        public static string ReturnString(this object obj, string name)
        {
            return obj?.Invoke<string>(name);
        }

        public static bool ReturnBoolean(this object obj, string name)
        {
            // A null obj lifts the call to a null bool?, which compares unequal to true and so
            // yields false.
            return obj?.Invoke<bool>(name) == true;
        }

        /// <summary>
        /// T Clone<T>() where T : new() is much more elegant albeit less flexible.
        /// </summary>
        public static T CloneFrom<T>(this T target, object source)
        {
            var flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (var property in target.GetType().GetProperties(flags))
            {
                // Each public instance property of target is read from a public property of the
                // same name on source, which must exist. Values are assigned as they are, so
                // reference-type values end up shared between the two objects.
                var value = source.GetValue<object>(property.Name);
                var setter = property.GetSetMethod(false);
                // Falls back to a non-public setter. Properties with no setter at all are skipped
                // by the null-conditional invoke.
                if (setter == null)
                    setter = property.GetSetMethod(true);
                setter?.Invoke(target, new[] { value });
            }
            return target;
        }

        public static Dictionary<string, string> GetStaticFields(this object obj)
        {
            // Accepts either a Type or an instance; for an instance, its runtime type is used.
            if (!(obj is Type type))
                type = obj.GetType();

            return type.GetFields(
                         BindingFlags.Static
                       | BindingFlags.Public).Where(
                         f => f.FieldType == typeof(string)).ToDictionary(
                         f => f.Name, f => (string)f.GetValue(null));
        }

        /// <summary>
        /// Trick to help GC identify objects referencing something
        /// with a debugger.
        /// </summary>
        public static void Nullify(this object obj)
        {
            if (obj == null) return;
            // Readonly fields are skipped. Any assignment that throws is swallowed, so the
            // remaining fields are still processed.
            foreach (var fld in obj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                if (!fld.IsInitOnly)
                {
                    try
                    {
                        fld.SetValue(obj, null);
                    }
                    catch
                    {
                    }
                }
        }
    }
}
