// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy). There is no Java VM here: a Java class name resolves to its C# stand-in under
// the "Java." namespace prefix (stubs/Android), and calls dispatch to its public methods by name.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A handle to a Java-side object. Arguments that are AndroidJavaObjects go to Java as the
    /// object they hold; an AndroidJavaProxy goes as is; a Java object returned to C# arrives
    /// wrapped in a new AndroidJavaObject. Dispose releases only this handle.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private object javaObject;
        private bool disposed;

        internal AndroidJavaObject(object javaObject)
        {
            this.javaObject = javaObject;
        }

        public void Call(string methodName, params object[] args)
        {
            Dispatch(JavaObject().GetType(), JavaObject(), methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return FromJava<T>(Dispatch(JavaObject().GetType(), JavaObject(), methodName, args));
        }

        public void Dispose()
        {
            disposed = true;
            javaObject = null;
        }

        private object JavaObject()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(AndroidJavaObject));
            }

            return javaObject;
        }

        /// <summary>
        /// Calls the public method of that name whose parameters take the arguments: an instance
        /// method when target is set, a static one when it is null.
        /// </summary>
        internal static object Dispatch(Type type, object target, string methodName, object[] args)
        {
            object[] javaArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
                javaArgs[i] = wrapped != null ? wrapped.JavaObject() : args[i];
            }

            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                if (method.Name == methodName && Accepts(method.GetParameters(), javaArgs))
                {
                    return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, javaArgs, null);
                }
            }

            throw new MissingMethodException($"java.lang.NoSuchMethodError: no method with name='{methodName}' and {args.Length} matching arguments in class {type.FullName}");
        }

        private static bool Accepts(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return false;
            }

            for (int i = 0; i < args.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                if (args[i] == null ? parameterType.IsValueType : !parameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Primitives and strings come back as they are; any other Java object comes back wrapped.
        /// </summary>
        internal static T FromJava<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)(value == null ? null : new AndroidJavaObject(value));
            }

            return (T)value;
        }

        /// <summary>
        /// How a value handed from Java to C# looks: strings as they are, any other Java object
        /// wrapped in an AndroidJavaObject.
        /// </summary>
        internal static object ToCSharp(object value)
        {
            if (value == null || value is string)
            {
                return value;
            }

            return new AndroidJavaObject(value);
        }
    }

    /// <summary>
    /// A Java class by name, for its static methods and fields.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly Type type;

        public AndroidJavaClass(string className) : base(null)
        {
            type = typeof(AndroidJavaClass).Assembly.GetType("Java." + className);
            if (type == null)
            {
                throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
            }
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return FromJava<T>(Dispatch(type, null, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                return FromJava<T>(field.GetValue(null));
            }

            throw new MissingFieldException($"java.lang.NoSuchFieldError: no static field with name='{fieldName}' in class {type.FullName}");
        }
    }

    /// <summary>
    /// A C# implementation of a Java interface. It reaches the Java side as is, and the Java side
    /// calls its methods through Invoke, as Unity does when Java calls a listener.
    /// </summary>
    public class AndroidJavaProxy
    {
        private readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface)
        {
            javaInterfaceName = javaInterface;
        }

        /// <summary>
        /// Calls this proxy's public method of that name with as many parameters as arguments.
        /// Java objects among the arguments arrive wrapped in AndroidJavaObjects.
        /// </summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            object[] csArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                csArgs[i] = AndroidJavaObject.ToCSharp(args[i]);
            }

            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name == methodName && method.GetParameters().Length == csArgs.Length)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, csArgs, null);
                    return null;
                }
            }

            throw new MissingMethodException($"No such proxy method: {GetType().FullName}.{methodName} ({javaInterfaceName})");
        }
    }
}
