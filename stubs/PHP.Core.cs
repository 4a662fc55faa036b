// Stand-in for the PHP runtime that src/quickpass.cs was compiled against (PHP.Core and
// PHP.Core.Reflection): only the members that quickpass.cs calls, written from those calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace PHP.Core
{
  public delegate object MainRoutineDelegate(ScriptContext context, Dictionary<string, object> locals, Reflection.DObject self, Reflection.DTypeDesc caller, bool bypass);

  public delegate object RoutineDelegate(object instance, PhpStack stack);

  public interface IPhpScript { }

  public sealed class NamingContext { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ScriptAttribute : Attribute
  {
    public ScriptAttribute(long sourceTimestamp, string relativePath) { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ScriptDeclaresAttribute : Attribute
  {
    public ScriptDeclaresAttribute(int[] declaredTypes) { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ImplementsTypeAttribute : Attribute { }

  public sealed class ScriptContext
  {
    private sealed class ScriptDiedException : Exception { }

    // PHP names of functions and classes ignore case.
    private readonly Dictionary<string, Reflection.DTypeDesc> types = new Dictionary<string, Reflection.DTypeDesc>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Reflection.DRoutineDesc> functions = new Dictionary<string, Reflection.DRoutineDesc>(StringComparer.OrdinalIgnoreCase);

    private ScriptContext()
    {
      Stack = new PhpStack(this);
    }

    public static ScriptContext CurrentContext { get; private set; }

    public PhpStack Stack { get; }

    public int EvalLine { get; set; }

    public int EvalColumn { get; set; }

    public int EvalId { get; set; }

    public string EvalRelativeSourcePath { get; set; }

    public static void RunApplication(MainRoutineDelegate main, string relativeSourcePath, string sourceRoot)
    {
      ScriptContext context = new ScriptContext();
      CurrentContext = context;
      context.EvalRelativeSourcePath = relativeSourcePath;
      try
      {
        main(context, new Dictionary<string, object>(), null, null, true);
      }
      catch (ScriptDiedException)
      {
      }
      finally
      {
        Console.Out.Flush();
      }
    }

    public void DeclareType(Reflection.DTypeDesc type, string name)
    {
      types[name] = type;
    }

    /// <summary>
    /// A second declaration of the same name silently replaces the first here, where PHP stops with
    /// a "Cannot redeclare" error.
    /// </summary>
    public void DeclareFunction(Reflection.DRoutineDesc function, string name)
    {
      functions[name] = function;
    }

    public static void CallVoid(Dictionary<string, object> locals, NamingContext namingContext, object name, string namespaceName, ref Reflection.DRoutineDesc site, ScriptContext context)
    {
      CallValue(locals, namingContext, name, namespaceName, ref site, context);
    }

    // The caller has pushed the arguments with Stack.AddFrame; the routine's stub reads and
    // removes that frame.
    public static object CallValue(Dictionary<string, object> locals, NamingContext namingContext, object name, string namespaceName, ref Reflection.DRoutineDesc site, ScriptContext context)
    {
      if (site == null && !context.functions.TryGetValue(Convert.ObjectToString(name), out site))
        throw new InvalidOperationException("Call to undefined function " + Convert.ObjectToString(name) + "()");
      return site.RoutineDelegate(null, context.Stack);
    }

    public static void Echo(object value, ScriptContext context)
    {
      Console.Out.Write(Convert.ObjectToString(value));
    }

    public object GetConstantValue(string name, string namespaceName)
    {
      if (name == "PHP_EOL") return Environment.NewLine;
      throw new InvalidOperationException("Undefined constant \"" + name + "\"");
    }

    public void Die(object status)
    {
      // The status is ignored; PHP prints a string status before ending the script.
      throw new ScriptDiedException();
    }
  }

  public sealed class PhpStack
  {
    private readonly Stack<object[]> frames = new Stack<object[]>();

    internal PhpStack(ScriptContext context)
    {
      Context = context;
    }

    public ScriptContext Context { get; }

    public string CalleeName { get; set; }

    public void AddFrame(params object[] args)
    {
      frames.Push(args);
    }

    public void RemoveFrame()
    {
      frames.Pop();
    }

    // i is 1-based.
    public object PeekValueOptional(int i)
    {
      object[] frame = frames.Peek();
      return i <= frame.Length ? frame[i - 1] : Arg.Default;
    }
  }

  public sealed class Arg
  {
    public static readonly Arg Default = new Arg();

    private Arg() { }
  }

  public enum CopyReason { PassedByCopy }

  public static class PhpVariable
  {
    // The script copies only scalars and strings, which .NET never changes in place.
    public static object Copy(object value, CopyReason reason)
    {
      return value;
    }
  }

  public static class Convert
  {
    public static int ObjectToInteger(object value)
    {
      // A double gives 0 here, where PHP truncates it toward zero, so 3.7 gives 3.
      switch (value)
      {
        case int i: return i;
        case bool b: return b ? 1 : 0;
        case string s:
          // A string gives its leading integer, past leading whitespace; out of range it is clamped.
          System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(s, @"^[ \t\n\r\v\f]*[+-]?[0-9]+");
          return m.Success ? (int)Math.Clamp(double.Parse(m.Value, CultureInfo.InvariantCulture), int.MinValue, int.MaxValue) : 0;
        default: return 0;
      }
    }

    public static bool ObjectToBoolean(object value)
    {
      switch (value)
      {
        case null: return false;
        case bool b: return b;
        case int i: return i != 0;
        case string s: return s != "" && s != "0";
        // Every other type counts as true here, including 0.0, which PHP treats as false.
        default: return true;
      }
    }

    public static string ObjectToString(object value)
    {
      switch (value)
      {
        case null: return "";
        case bool b: return b ? "1" : "";
        case string s: return s;
        default: return System.Convert.ToString(value, CultureInfo.InvariantCulture);
      }
    }
  }

  public static class PhpComparer
  {
    // The script compares only integers: counters, lengths and strlen results.
    public static int CompareOp(object x, object y)
    {
      // Both sides become integers, so two non-numeric strings always compare equal here, where
      // PHP compares them as text.
      return Convert.ObjectToInteger(x).CompareTo(Convert.ObjectToInteger(y));
    }

    public static int CompareOp(object x, object y, bool throwOnIncomparable)
    {
      return CompareOp(x, y);
    }

    public static bool CompareEq(object x, object y)
    {
      return CompareOp(x, y) == 0;
    }
  }

  public static class Operators
  {
    public enum GetItemKinds { Get }

    public static object Increment(object x)
    {
      // A string becomes an integer first, so "a" gives 1 here where PHP gives "b", and
      // int.MaxValue wraps to int.MinValue instead of becoming a float.
      return Convert.ObjectToInteger(x) + 1;
    }

    public static object Subtract(object x, int y)
    {
      return Convert.ObjectToInteger(x) - y;
    }

    // A string's character at an index; past its end PHP gives "".
    public static object GetItem(object str, int index, GetItemKinds kind)
    {
      string s = Convert.ObjectToString(str);
      return index >= 0 && index < s.Length ? s[index].ToString() : "";
    }

    public static object Append(object x, object y)
    {
      return Convert.ObjectToString(x) + Convert.ObjectToString(y);
    }

    public static object Concat(object[] values)
    {
      return string.Concat(Array.ConvertAll(values, Convert.ObjectToString));
    }

    public static void SetVariable(ScriptContext context, Dictionary<string, object> locals, string name, object value)
    {
      locals[name] = value;
    }

    public static object GetVariable(ScriptContext context, Dictionary<string, object> locals, string name)
    {
      return locals.TryGetValue(name, out object value) ? value : null;
    }
  }

  public class PhpObject : Reflection.DObject
  {
    protected Reflection.DTypeDesc typeDesc;

    protected PhpObject(ScriptContext context, bool newInstance) { }

    protected PhpObject(SerializationInfo info, StreamingContext context) { }
  }

  // A handle from fopen; the script opens only php://stdin.
  public class PhpResource
  {
    internal PhpResource(TextReader reader)
    {
      Reader = reader;
    }

    internal TextReader Reader { get; set; }
  }

  public static class PhpException
  {
    public static void InvalidImplicitCast(object value, string type, string functionName)
    {
      string given = value switch { bool _ => "boolean", int _ => "integer", string _ => "string", _ => value.GetType().Name };
      Warning(functionName + "() expects parameter 1 to be " + type + ", " + given + " given");
    }

    internal static void Warning(string message)
    {
      ScriptContext context = ScriptContext.CurrentContext;
      Console.Out.Write(Environment.NewLine + "Warning: " + message + " in " + context.EvalRelativeSourcePath + " on line " + context.EvalLine + Environment.NewLine);
    }
  }
}

namespace PHP.Core.Reflection
{
  [Flags]
  public enum PhpMemberAttributes { Static = 1 }

  public class DObject { }

  public abstract class DTypeDesc { }

  public sealed class PhpTypeDesc : DTypeDesc
  {
    private readonly Dictionary<string, RoutineDelegate> methods = new Dictionary<string, RoutineDelegate>(StringComparer.OrdinalIgnoreCase);

    private PhpTypeDesc() { }

    public static PhpTypeDesc Create(RuntimeTypeHandle type)
    {
      return new PhpTypeDesc();
    }

    public void AddMethod(string name, PhpMemberAttributes attributes, RoutineDelegate method)
    {
      methods[name] = method;
    }
  }

  public abstract class DRoutineDesc
  {
    protected DRoutineDesc(RoutineDelegate routine)
    {
      RoutineDelegate = routine;
    }

    public RoutineDelegate RoutineDelegate { get; }
  }

  public sealed class PhpRoutineDesc : DRoutineDesc
  {
    public PhpRoutineDesc(PhpMemberAttributes attributes, RoutineDelegate routine, bool isFunction)
      : base(routine)
    {
    }
  }

  // The script builds one for each function it declares; calls go through the descriptor.
  public sealed class PurePhpFunction
  {
    public PurePhpFunction(PhpRoutineDesc routine, string name, MethodInfo argFullMethod) { }
  }
}
