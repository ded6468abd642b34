// Stands in for the UnityScript runtime (Boo.Lang.Runtime.RuntimeServices, UnityScript.Lang.Array, UnityScript.Lang.UnityRuntimeServices); own code written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Boo.Lang
{
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- members by name ----

        public static object GetProperty(object target, string name)
        {
            MemberInfo m = FindMember(target, name);
            try
            {
                if (m is PropertyInfo p) return p.GetValue(target is Type && IsStatic(p) ? null : target);
                FieldInfo f = (FieldInfo)m;
                return f.GetValue(f.IsStatic ? null : target);
            }
            catch (TargetInvocationException e) { throw Unwrap(e); }
        }

        public static object SetProperty(object target, string name, object value)
        {
            MemberInfo m = FindMember(target, name);
            try
            {
                if (m is PropertyInfo p)
                    p.SetValue(target is Type && IsStatic(p) ? null : target, ConvertFor(value, p.PropertyType));
                else
                {
                    FieldInfo f = (FieldInfo)m;
                    f.SetValue(f.IsStatic ? null : target, ConvertFor(value, f.FieldType));
                }
            }
            catch (TargetInvocationException e) { throw Unwrap(e); }
            return value;
        }

        static bool IsStatic(PropertyInfo p) => (p.GetMethod ?? p.SetMethod).IsStatic;

        // A System.Type target also looks at that type's static members.
        static MemberInfo FindMember(object target, string name)
        {
            if (target == null) throw new NullReferenceException("Cannot access member '" + name + "' of null.");
            if (target is Type st)
            {
                MemberInfo sm = FindMember(st, name, BindingFlags.Static);
                if (sm != null) return sm;
            }
            MemberInfo im = FindMember(target.GetType(), name, BindingFlags.Instance);
            if (im != null) return im;
            throw new MissingMemberException(target.GetType().FullName, name);
        }

        static MemberInfo FindMember(Type type, string name, BindingFlags kind)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(Declared | kind))
                    if (p.Name == name && p.GetIndexParameters().Length == 0) return p;
                FieldInfo f = t.GetField(name, Declared | kind);
                if (f != null) return f;
            }
            return null;
        }

        // Numbers take the member's numeric type (floats truncate into integers); the rest goes through Coerce.
        static object ConvertFor(object value, Type type)
        {
            if (value != null && IsNumber(value) && IsNumericType(type)) return ConvertNumber(value, type);
            return Coerce(value, type);
        }

        // ---- method calls ----

        // A System.Type target means a static call on that type.
        public static object Invoke(object target, string name, object[] args)
        {
            // A target that implements Boo's IQuackFu gets no QuackInvoke call in this stub, while
            // Boo's RuntimeServices hands such calls to the target.
            if (target == null) throw new NullReferenceException("Cannot call '" + name + "' on null.");
            args = args ?? new object[0];
            MethodInfo method = null;
            object[] converted = null;
            if (target is Type st) method = Pick(Methods(st, name, BindingFlags.Static), args, out converted);
            bool isStatic = method != null;
            if (method == null) method = Pick(Methods(target.GetType(), name, BindingFlags.Instance), args, out converted);
            if (method == null)
                throw new MissingMethodException((target is Type t2 ? t2 : target.GetType()).FullName, name);
            try { return method.Invoke(isStatic ? null : target, converted); }
            catch (TargetInvocationException e) { throw Unwrap(e); }
        }

        static IEnumerable<MethodInfo> Methods(Type type, string name, BindingFlags kind)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared | kind))
                    if (m.Name == name && !m.ContainsGenericParameters) yield return m;
        }

        // Best method for these arguments (most exact matches wins; first declared wins ties).
        static MethodInfo Pick(IEnumerable<MethodInfo> candidates, object[] args, out object[] converted)
        {
            MethodInfo best = null;
            int bestScore = -1;
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                int score = 0;
                for (int i = 0; i < ps.Length && score >= 0; i++)
                {
                    int s = ArgScore(args[i], ps[i].ParameterType);
                    score = s < 0 ? -1 : score + s;
                }
                if (score > bestScore) { best = m; bestScore = score; }
            }
            converted = null;
            if (best == null) return null;
            ParameterInfo[] bp = best.GetParameters();
            converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++) converted[i] = ConvertFor(args[i], bp[i].ParameterType);
            return best;
        }

        static int ArgScore(object arg, Type type)
        {
            if (arg == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null ? 1 : -1;
            if (arg.GetType() == type) return 3;
            if (type.IsInstanceOfType(arg)) return 2;
            if (IsNumber(arg) && IsNumericType(type)) return 1;
            if (FindConversion(arg.GetType(), type) != null) return 1;
            return -1;
        }

        // ---- operators ----

        public static string op_Addition(string lhs, string rhs) => lhs + rhs;

        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (lhs != null && rhs != null && IsNumber(lhs) && IsNumber(rhs))
                return NumericOperator(operatorName, lhs, rhs);
            if (operatorName == "op_Addition" && (lhs is string || rhs is string))
                return Convert.ToString(lhs) + Convert.ToString(rhs);

            object[] args = { lhs, rhs };
            List<MethodInfo> ops = new List<MethodInfo>();
            if (lhs != null) ops.AddRange(Methods(lhs.GetType(), operatorName, BindingFlags.Static));
            if (rhs != null && (lhs == null || rhs.GetType() != lhs.GetType()))
                ops.AddRange(Methods(rhs.GetType(), operatorName, BindingFlags.Static));
            MethodInfo op = Pick(ops, args, out object[] converted);
            if (op != null)
            {
                try { return op.Invoke(null, converted); }
                catch (TargetInvocationException e) { throw Unwrap(e); }
            }
            if (operatorName == "op_Equality") return EqualityOperator(lhs, rhs);
            if (operatorName == "op_Inequality") return !EqualityOperator(lhs, rhs);
            throw new InvalidOperationException(operatorName + " is not defined for "
                + (lhs?.GetType().Name ?? "null") + " and " + (rhs?.GetType().Name ?? "null") + ".");
        }

        // int op int -> int; long -> long; anything with float -> float; with double -> double.
        static object NumericOperator(string op, object lhs, object rhs)
        {
            int rank = Math.Max(Rank(lhs), Rank(rhs));
            if (rank <= 1)
            {
                long a = Convert.ToInt64(lhs), b = Convert.ToInt64(rhs);
                switch (op)
                {
                    case "op_Addition": return Narrow(a + b, rank);
                    case "op_Subtraction": return Narrow(a - b, rank);
                    case "op_Multiply": return Narrow(a * b, rank);
                    case "op_Division": return Narrow(a / b, rank);
                    case "op_Modulus": return Narrow(a % b, rank);
                    case "op_LessThan": return a < b;
                    case "op_GreaterThan": return a > b;
                    case "op_LessThanOrEqual": return a <= b;
                    case "op_GreaterThanOrEqual": return a >= b;
                    case "op_Equality": return a == b;
                    case "op_Inequality": return a != b;
                }
            }
            else
            {
                double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
                double r;
                switch (op)
                {
                    case "op_Addition": r = a + b; break;
                    case "op_Subtraction": r = a - b; break;
                    case "op_Multiply": r = a * b; break;
                    case "op_Division": r = a / b; break;
                    case "op_Modulus": r = a % b; break;
                    case "op_LessThan": return a < b;
                    case "op_GreaterThan": return a > b;
                    case "op_LessThanOrEqual": return a <= b;
                    case "op_GreaterThanOrEqual": return a >= b;
                    case "op_Equality": return a == b;
                    case "op_Inequality": return a != b;
                    default: throw new InvalidOperationException(op + " is not defined for numbers.");
                }
                return rank == 2 ? (object)(float)r : r;
            }
            throw new InvalidOperationException(op + " is not defined for numbers.");
        }

        static object Narrow(long v, int rank) => rank == 0 ? (object)unchecked((int)v) : v;

        // 0 int and smaller, 1 long/uint/ulong, 2 float, 3 double/decimal
        static int Rank(object o)
        {
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Single: return 2;
                case TypeCode.Double: case TypeCode.Decimal: return 3;
                case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.UInt32: return 1;
                default: return 0;
            }
        }

        // Numbers compare by value across types; destroyed UnityEngine.Objects equal null.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs is UnityEngine.Object lo && (rhs == null || rhs is UnityEngine.Object))
                return lo == (UnityEngine.Object)rhs;
            if (rhs is UnityEngine.Object ro && lhs == null) return ro == null;
            if (lhs == null || rhs == null) return lhs == null && rhs == null;
            if ((IsNumber(lhs) || lhs is Enum) && (IsNumber(rhs) || rhs is Enum)
                && !(lhs is Enum && rhs is Enum))
                return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        // ---- conversions ----

        public static bool ToBool(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length != 0;
                case UnityEngine.Object o: return o != null;
            }
            if (IsNumber(value)) return Convert.ToDouble(value) != 0;
            return true;
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType == null || toType.IsInstanceOfType(value)) return value;
            Type target = Nullable.GetUnderlyingType(toType) ?? toType;
            if (target.IsEnum && (IsNumber(value) || value is Enum)) return Enum.ToObject(target, Convert.ToInt64(value));
            if (IsNumber(value) && IsNumericType(target)) return ConvertNumber(value, target);
            if (target == typeof(bool)) return ToBool(value);
            MethodInfo op = FindConversion(value.GetType(), target);
            if (op != null)
            {
                try { return op.Invoke(null, new[] { value }); }
                catch (TargetInvocationException e) { throw Unwrap(e); }
            }
            if (target == typeof(UnityScript.Lang.Array) && value is IEnumerable items) return new UnityScript.Lang.Array(items);
            if (target == typeof(string)) return value.ToString();
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return Convert.ChangeType(value, target);
            throw new InvalidCastException("Cannot coerce " + value.GetType().FullName + " to " + toType.FullName + ".");
        }

        // A user-defined op_Implicit/op_Explicit from `from` to `to`, declared on either type.
        static MethodInfo FindConversion(Type from, Type to)
        {
            foreach (Type t in new[] { from, to })
                for (Type d = t; d != null; d = d.BaseType)
                    foreach (MethodInfo m in d.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                        if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to
                            && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                            return m;
            return null;
        }

        static bool IsNumber(object o) => o != null && IsNumericType(o.GetType());

        static bool IsNumericType(Type t)
        {
            if (t.IsEnum) return false;
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default: return false;
            }
        }

        // Like a C# explicit cast: floating values truncate toward zero into integer types.
        static object ConvertNumber(object value, Type type)
        {
            if (Rank(value) >= 2 && type != typeof(float) && type != typeof(double) && type != typeof(decimal))
                value = Math.Truncate(Convert.ToDouble(value));
            return Convert.ChangeType(value, type);
        }

        public static bool UnboxBoolean(object value) => value is bool b ? b : ToBool(value);
        public static float UnboxSingle(object value) => (float)Coerce(value, typeof(float));
        public static double UnboxDouble(object value) => (double)Coerce(value, typeof(double));
        public static int UnboxInt32(object value) => (int)Coerce(value, typeof(int));
        public static long UnboxInt64(object value) => (long)Coerce(value, typeof(long));

        // ---- arrays ----

        // A negative index counts from the end.
        public static int NormalizeArrayIndex(object array, int index)
        {
            if (index >= 0) return index;
            switch (array)
            {
                case System.Array a: return index + a.Length;
                case ICollection c: return index + c.Count;
                case string s: return index + s.Length;
            }
            throw new ArgumentException("Cannot index " + (array?.GetType().Name ?? "null") + " from the end.");
        }

        static Exception Unwrap(TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            return e;
        }
    }
}

namespace UnityScript.Lang
{
    // UnityScript's growable Array of objects; elements come back as dynamic.
    public class Array : IList
    {
        readonly List<object> items = new List<object>();

        public Array() { }

        public Array(params object[] items)
        {
            if (items != null) this.items.AddRange(items);
        }

        // Copies the items; a string counts as one item.
        public Array(IEnumerable items)
        {
            if (items is string) { this.items.Add(items); return; }
            if (items != null) foreach (object o in items) this.items.Add(o);
        }

        public dynamic this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public int length => items.Count;
        public int Count => items.Count;

        public void Add(object value) => items.Add(value);
        public int Push(object value) { items.Add(value); return items.Count; }
        public int Unshift(object value) { items.Insert(0, value); return items.Count; }

        public object Pop()
        {
            object last = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            return last;
        }

        public object Shift()
        {
            object first = items[0];
            items.RemoveAt(0);
            return first;
        }

        public void RemoveAt(int index) => items.RemoveAt(index);
        public void Remove(object value) => items.Remove(value);
        public void Clear() => items.Clear();

        // A built-in array of the given element type, each element coerced to it.
        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++)
                result.SetValue(Boo.Lang.Runtime.RuntimeServices.Coerce(items[i], type), i);
            return result;
        }

        // IList, so that a section's lines can be read as a list.
        object IList.this[int index] { get => items[index]; set => items[index] = value; }
        int IList.Add(object value) { items.Add(value); return items.Count - 1; }
        public bool Contains(object value) => items.Contains(value);
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        bool IList.IsFixedSize => false;
        bool IList.IsReadOnly => false;

        public string Join(string separator) => string.Join(separator, items);
        public override string ToString() => Join(",");

        public IEnumerator GetEnumerator() => items.GetEnumerator();
        void ICollection.CopyTo(System.Array array, int index) => ((ICollection)items).CopyTo(array, index);
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
    }

    public static class UnityRuntimeServices
    {
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
            => Boo.Lang.Runtime.RuntimeServices.Invoke(target, name, args);

        // Enumerates a collection, or the single object itself; null gives nothing.
        public static IEnumerator GetEnumerator(object obj)
        {
            switch (obj)
            {
                case null: return new object[0].GetEnumerator();
                case IEnumerator e: return e;
                case IEnumerable c: return c.GetEnumerator();
                default: return new[] { obj }.GetEnumerator();
            }
        }

        // UnityScript wrote the loop variable back here; nothing to do.
        public static void Update(IEnumerator enumerator, object newValue) { }
    }
}
