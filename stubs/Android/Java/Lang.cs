// Stand-in for the Java.Lang bindings of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every bound Java type. Primitive values convert to and from it like in Xamarin.</summary>
    public class Object : IDisposable
    {
        public Object() { }

        /// <summary>
        /// The handle and ownership are ignored here, where Xamarin wraps that JNI reference.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { }

        public Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing in this stub, where Xamarin releases the object's JNI reference.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new ObjectArray(value);

        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();
        public static explicit operator int(Object value) => ((Integer)value).IntValue();
        public static explicit operator long(Object value) => value is Integer i ? i.IntValue() : ((Long)value).LongValue();
        public static explicit operator string(Object value) => value?.ToString();
    }

    /// <summary>A Java array of objects, as a value: printed as [a, b].</summary>
    sealed class ObjectArray : Object
    {
        readonly Object[] items;

        internal ObjectArray(Object[] items) { this.items = items; }

        public override string ToString() => "[" + string.Join(", ", (object[])items) + "]";
    }

    public sealed class Class : Object
    {
        internal readonly Type Type;

        Class(Type type) { Type = type; }

        public static Class FromType(Type type) => new Class(type);

        public string SimpleName
        {
            get
            {
                var name = Type.Name;
                int tick = name.IndexOf('`');
                return tick < 0 ? name : name.Substring(0, tick);
            }
        }


        public override bool Equals(object obj) => obj is Class c && c.Type == Type;
        public override int GetHashCode() => Type.GetHashCode();
        /// <summary>
        /// Prints the .NET full name, whereas Java prints the Java class name, such as class
        /// android.widget.TextView.
        /// </summary>
        public override string ToString() => "class " + Type.FullName;
    }

    public interface ICharSequence
    {
        int Length();
        char CharAt(int index);
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value) { this.value = value ?? ""; }

        public int Length() => value.Length;
        public char CharAt(int index) => value[index];
        public override string ToString() => value;
        /// <summary>Java's equals: a C# string compares as the Java string it converts to.</summary>
        public override bool Equals(object obj) => obj is String s ? s.value == value : obj is string str && str == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        public static readonly Boolean False = new Boolean(false);

        readonly bool value;

        public Boolean(bool value) { this.value = value; }

        public bool BooleanValue() => value;
        public static explicit operator bool(Boolean value) => value.value;
        public override string ToString() => value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Integer : Object
    {
        readonly int value;

        public Integer(int value) { this.value = value; }

        public int IntValue() => value;

        public static int ParseInt(string value) => ValueOf(value).IntValue();

        public static Integer ValueOf(string value)
        {
            if (!int.TryParse(value, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out int result))
            {
                throw new NumberFormatException("For input string: \"" + value + "\"");
            }
            return new Integer(result);
        }

        public static explicit operator int(Integer value) => value.value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Integer i && i.value == value;
        public override int GetHashCode() => value;
    }

    public sealed class Long : Object
    {
        readonly long value;

        public Long(long value) { this.value = value; }

        public long LongValue() => value;
        public static explicit operator long(Long value) => value.value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Long l && l.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    /// <summary>Java exceptions are .NET exceptions in Xamarin.</summary>
    public sealed class StringBuilder : Object
    {
        readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

        /// <summary>
        /// Only string appends exist here; Java's StringBuilder also has overloads for other types,
        /// plus insert, length and more.
        /// </summary>
        public StringBuilder Append(string s)
        {
            text.Append(s);
            return this;
        }

        public override string ToString() => text.ToString();
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception cause) : base(message, cause) { }

        /// <summary>
        /// Writes one log line with the message only, and nothing when no device is current, where
        /// Android prints the whole stack trace to System.err.
        /// </summary>
        public void PrintStackTrace() => AndroidStubs.Device.Current?.WriteLog("W/System.err: " + ToString());
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception cause) : base(message, cause) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, System.Exception cause) : base(message, cause) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException() { }
        public NumberFormatException(string message) : base(message) { }
    }
}
