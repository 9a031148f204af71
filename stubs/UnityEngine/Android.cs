// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy,
// AndroidJavaRunnable). There is no Java here: a Java class name is served by the C# class of
// stubs/NativeSdk that carries [JavaClass("that.name")], and calls, fields and statics reach it by
// name, as JNI would. Proxies are called back by method name, as Unity's AndroidJavaProxy is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Every call and every field read or write is dispatched by name through reflection on the
    /// wrapped C# object. AndroidJavaClass is a handle whose target is null, so only statics are
    /// reached through it.
    /// </summary>
    public delegate void AndroidJavaRunnable();

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClass : Attribute
    {
        public readonly string Name;
        public JavaClass(string name) { Name = name; }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<string, Type> _classes;
        internal readonly Type JavaType;
        /// <summary>The native object this handle stands for (null for a class handle).</summary>
        public readonly object Native;

        public AndroidJavaObject(string className, params object[] args)
        {
            JavaType = Lookup(className);
            Native = Activator.CreateInstance(JavaType, BindingFlags.Instance | Any, null, args.Select(Unwrap).ToArray(), null);
        }

        internal AndroidJavaObject(Type type, object native) { JavaType = type; Native = native; }

        /// <summary>Wraps a native object for the scripts, as JNI hands back a jobject.</summary>
        public static AndroidJavaObject Wrap(object native) => native == null ? null : native as AndroidJavaObject ?? new AndroidJavaObject(native.GetType(), native);

        internal static Type Lookup(string className)
        {
            // Only types in the assembly that defines JavaClass are found, and they are collected
            // once, on the first lookup; two classes carrying the same name make ToDictionary
            // throw.
            if (_classes == null)
                _classes = typeof(JavaClass).Assembly.GetTypes()
                    .Select(t => (t, a: t.GetCustomAttribute<JavaClass>()))
                    .Where(p => p.a != null).ToDictionary(p => p.a.Name, p => p.t);
            if (!_classes.TryGetValue(className, out var type)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        static object Unwrap(object arg) => arg is AndroidJavaObject o && !(o is AndroidJavaClass) ? o.Native : arg;

        protected static object Invoke(Type type, object target, string method, object[] args)
        {
            var flags = (target == null ? BindingFlags.Static : BindingFlags.Instance) | Any;
            object[] values = args.Select(Unwrap).ToArray();
            MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == method && Fits(x.GetParameters(), values));
            if (m == null) throw new AndroidJavaException($"java.lang.NoSuchMethodError: {type.Name}.{method}");
            var ps = m.GetParameters();
            for (int i = 0; i < values.Length; i++)
                if (values[i] != null && !ps[i].ParameterType.IsInstanceOfType(values[i])) values[i] = Convert.ChangeType(values[i], ps[i].ParameterType);
            try { return m.Invoke(target, values); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }

        static bool Fits(ParameterInfo[] ps, object[] values)
        {
            if (ps.Length != values.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type p = ps[i].ParameterType;
                // Here any primitive argument fits any primitive parameter and is converted before
                // the call. Unity instead builds the JNI signature from each argument's own type,
                // so an int passed for a long parameter is not found there.
                if (values[i] == null ? p.IsValueType : !(p.IsInstanceOfType(values[i]) || (p.IsPrimitive && values[i].GetType().IsPrimitive)))
                    return false;
            }
            return true;
        }

        protected static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)Wrap(value);
            if (value == null) return default;
            return (T)(value is T ? value : Convert.ChangeType(value, typeof(T)));
        }

        object Member(Type type, object target, string name)
        {
            var flags = (target == null ? BindingFlags.Static : BindingFlags.Instance) | Any;
            var f = type.GetField(name, flags);
            if (f != null) return f.GetValue(target);
            var p = type.GetProperty(name, flags);
            if (p != null) return p.GetValue(target);
            throw new AndroidJavaException($"java.lang.NoSuchFieldError: {type.Name}.{name}");
        }

        void SetMember(Type type, object target, string name, object value)
        {
            var flags = (target == null ? BindingFlags.Static : BindingFlags.Instance) | Any;
            value = Unwrap(value);
            var f = type.GetField(name, flags);
            if (f != null) { f.SetValue(target, value); return; }
            var p = type.GetProperty(name, flags);
            if (p != null) { p.SetValue(target, value); return; }
            throw new AndroidJavaException($"java.lang.NoSuchFieldError: {type.Name}.{name}");
        }

        public void Call(string methodName, params object[] args) => Invoke(JavaType, Native, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(JavaType, Native, methodName, args));
        public T Get<T>(string fieldName) => Result<T>(Member(JavaType, Native, fieldName));
        public void Set<T>(string fieldName, T value) => SetMember(JavaType, Native, fieldName, value);
        public void CallStatic(string methodName, params object[] args) => Invoke(JavaType, null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(JavaType, null, methodName, args));
        public T GetStatic<T>(string fieldName) => Result<T>(Member(JavaType, null, fieldName));
        /// <summary>Releases the handle; no JNI reference is held here, so nothing else is freed.</summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Lookup(className), null) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>The native side's call of an interface method: the proxy's method of that name runs.</summary>
        public virtual object Invoke(string methodName, params object[] args)
        {
            object[] values = args.Select(a => a != null && !(a is string) && !a.GetType().IsPrimitive && !(a is AndroidJavaObject) ? AndroidJavaObject.Wrap(a) : a).ToArray();
            MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == values.Length);
            if (m == null) throw new AndroidJavaException($"No such proxy method: {GetType().Name}.{methodName}");
            try { return m.Invoke(this, values); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
    }
}
