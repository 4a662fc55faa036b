/// <summary>
/// Runs a console tool that generates random passwords by handing a script routine to the PHP
/// runtime, which first registers the QuickPass type and then calls its static main. main reads two
/// stdin lines, an optional vault name and a length, and strips all whitespace from both. It then
/// builds a password from a 62-character alphabet, drawing each index from a cryptographic
/// generator with rejection sampling. The password is printed and piped to the shell clipboard
/// command, and it is written to a Vault file when a name was given. Script functions are reached
/// through runtime call sites, so each call pushes a stack frame that the callee's stack wrapper
/// removes.
/// </summary>
sealed class Program
{
	internal Program() { }
	static Program() { }

	[System.STAThread()]
	public static void Main(string[] args)
	{
		// The entry delegate, the script name and the folder of the running executable are passed
		// to the runtime, which runs RunScript as the main routine with that folder as the base
		// directory.
		PHP.Core.ScriptContext.RunApplication(new PHP.Core.MainRoutineDelegate(App.Scripts.QuickPassScript.RunScript), "quickpass.php", System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location));
	}
}
namespace App.Scripts
{
	#region PHP classes

		/// <summary>
		/// Implements PHP script 'quickpass.php' located in 'quickpass.php'.
		/// </summary>
		[global::PHP.Core.ScriptAttribute(636209144338815347L, "quickpass.php"), global::PHP.Core.ScriptDeclaresAttribute(new int[] { 0x02000004 })]
		[global::System.Runtime.CompilerServices.SpecialName]
    public sealed class QuickPassScript : global::PHP.Core.IPhpScript
    {
      internal QuickPassScript() { }

      #region Stub body, Declares, Implements

      // DeclareTypes must run before main so that the QuickPass descriptor exists in the context;
      // the constant 1 is the script's return value.
      [global::System.Runtime.CompilerServices.SpecialName]
      public static object RunScript(global::PHP.Core.ScriptContext @___context, global::System.Collections.Generic.Dictionary<string, object> @___locals, global::PHP.Core.Reflection.DObject @___this, global::PHP.Core.Reflection.DTypeDesc @___static, bool @___bypass)
      { DeclareTypes(@___context); QuickPass.main(@___context); return 1; }

      #endregion

      #region Declared types

      [global::System.Runtime.CompilerServices.SpecialName]
      private static void DeclareTypes(global::PHP.Core.ScriptContext @___context)
      {
        // Registers the descriptor built by the QuickPass static constructor under the PHP class
        // name used for lookups.
        @___context.DeclareType(QuickPass.TypeDesc, "QuickPass");
      }

      #endregion

      #region Functions

      // Stack-calling wrapper: it names the callee, takes the context and pops the frame the
      // caller pushed with AddFrame before calling the typed overload, so every call through a
      // call site must push exactly one frame first.
      [global::System.Runtime.CompilerServices.SpecialName]
      public static object ClearStdin(object instance, global::PHP.Core.PhpStack stack)
      {
        stack.CalleeName="clearStdin";
        global::PHP.Core.ScriptContext @___context=stack.Context;
        stack.RemoveFrame();
        return ClearStdin(@___context);
      }

      [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
      public static object ClearStdin(global::PHP.Core.ScriptContext @___context)
      {
        // i is a PHP value compared with PHP rules; it runs from 0 to 49, so 50 CRLF pairs are
        // printed to push earlier output off the visible console.
        for (object /* LOCAL: i: mixed */ i=0; global::PHP.Core.PhpComparer.CompareOp(i, 50, false) < 0; i=global::PHP.Core.Operators.Increment(i))
        {
          global::PHP.Core.ScriptContext.Echo("\r\n",@___context);
        }
        return null;
      }

      [global::System.Runtime.CompilerServices.SpecialName]
      public static object GenerateRandomString(object instance, global::PHP.Core.PhpStack stack)
      {
        stack.CalleeName="generateRandomString";
        global::PHP.Core.ScriptContext @___context=stack.Context;
        // Index 1 is the first argument of the pushed frame; when the caller supplied none, the
        // runtime's Arg.Default marker comes back and is handled in the typed overload.
        object length=stack.PeekValueOptional(1);
        stack.RemoveFrame();
        return GenerateRandomString(@___context, length);
      }

      [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
      public static object GenerateRandomString(global::PHP.Core.ScriptContext @___context, [global::System.Runtime.InteropServices.Optional]object length)
      {
        // A missing argument becomes 10, while a supplied one is copied by value as a PHP by-copy
        // parameter, so the caller's variable is never aliased.
        if (length!=(object)global::PHP.Core.Arg.Default) length=global::PHP.Core.PhpVariable.Copy(length, global::PHP.Core.CopyReason.PassedByCopy); else length=10;
        object /* LOCAL: characters: mixed */ characters="0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        object /* LOCAL: charactersLength: mixed */ charactersLength=global::PHP.Library.PhpStrings.Length(characters);
        object /* LOCAL: randomString: mixed */ randomString="";
        // A length of zero or a negative one fails the first comparison, so the result stays the
        // empty string; for example, 24 runs the body 24 times.
        for (object /* LOCAL: i: mixed */ i=0; global::PHP.Core.PhpComparer.CompareOp(i, length, false) < 0; i=global::PHP.Core.Operators.Increment(i))
        {
          // charactersLength is 62, so each index is drawn from 0 to 61 inclusive and selects a
          // single character of the alphabet string.
          object /* LOCAL: randomCharacter: mixed */ randomCharacter=global::PHP.Core.Operators.GetItem(characters, SecureRandom(0, global::PHP.Core.Convert.ObjectToInteger(global::PHP.Core.Operators.Subtract(charactersLength, 1))), global::PHP.Core.Operators.GetItemKinds.Get);
          randomString=global::PHP.Core.Operators.Append(randomString, randomCharacter);
        }
        return randomString;
      }

      // Returns a uniform integer in [min, max] using rejection sampling on 32-bit cryptographic
      // random values; a new generator is created for each call and disposed when it returns.
      private static int SecureRandom(int min, int max)
      {
        // An empty or inverted range has only one sensible answer, so min is returned without
        // reading any random bytes.
        if (max <= min) return min;
        // The range is computed in long, so max - min + 1 cannot overflow even when it spans the
        // whole int range.
        long range = (long)max - min + 1;
        // limit is the largest multiple of range that does not exceed 2^32; for range 62 that is
        // 69273666 * 62 = 4294967292, so only the four draws 4294967292 to 4294967295 are rejected
        // and each residue keeps an equal chance.
        long limit = (4294967296L / range) * range;
        byte[] buffer = new byte[4];
        using (global::System.Security.Cryptography.RNGCryptoServiceProvider rng = new global::System.Security.Cryptography.RNGCryptoServiceProvider())
        {
          while (true)
          {
            rng.GetBytes(buffer);
            // The bytes are read as unsigned, so value covers 0 to 4294967295, and long holds it
            // without sign problems.
            long value = global::System.BitConverter.ToUInt32(buffer, 0);
            // Values at or above limit would over-weight the low residues, so they are discarded
            // and the loop draws again.
            if (value < limit) return (int)(min + value % range);
          }
        }
      }

      #endregion
    }

  #endregion

  #region User classes

  /// <summary>
  /// Implements PHP class 'QuickPass'.
  /// </summary>
  [global::System.Serializable()]
  [global::PHP.Core.ImplementsTypeAttribute()]
  public class QuickPass 
    : global::PHP.Core.PhpObject
  {
    /// <summary>
    /// Set once in the static constructor and used by DeclareTypes and by instance construction.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static readonly global::PHP.Core.Reflection.PhpTypeDesc TypeDesc;
    /// <summary>
    /// The two PhpRoutineDesc fields are built lazily on the first run of main, and each
    /// DRoutineDesc field is a separate call-site slot passed by ref to one CallVoid or CallValue.
    /// </summary>
    private static global::PHP.Core.Reflection.PhpRoutineDesc clearStdinDesc;
    private static global::PHP.Core.Reflection.DRoutineDesc clearStdinSite1;
    private static global::PHP.Core.Reflection.PhpRoutineDesc generateRandomStringDesc;
    private static global::PHP.Core.Reflection.DRoutineDesc clearStdinSite2;
    private static global::PHP.Core.Reflection.DRoutineDesc clearStdinSite3;
    private static global::PHP.Core.Reflection.DRoutineDesc generateRandomStringSite;
    private static global::PHP.Core.Reflection.DRoutineDesc clearStdinSite4;
    /// <summary>
    /// Stack-calling form of main, registered in __PopulateTypeDesc; it pops its frame before
    /// running the typed overload.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public static object main(object instance, global::PHP.Core.PhpStack stack)
    {
      stack.CalleeName="main";
      global::PHP.Core.ScriptContext @___context=stack.Context;
      stack.RemoveFrame();
      return main(@___context);
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static object main(global::PHP.Core.ScriptContext @___context)
    {
      // Holds the seven PHP variables of main: handlefor, linefor, handle, line, passvar,
      // handlehalt and linehalt.
      global::System.Collections.Generic.Dictionary<string,object> @locals=new global::System.Collections.Generic.Dictionary<string,object>(7);
      // The descriptor and its function object are created only once, while DeclareFunction still
      // runs on every call to main.
      if (clearStdinDesc == null)
      {
        clearStdinDesc=new global::PHP.Core.Reflection.PhpRoutineDesc(global::PHP.Core.Reflection.PhpMemberAttributes.Static, new global::PHP.Core.RoutineDelegate(global::App.Scripts.QuickPassScript.ClearStdin), (bool)true);
        new global::PHP.Core.Reflection.PurePhpFunction(clearStdinDesc, "clearStdin", new global::System.Func<global::PHP.Core.ScriptContext, object>(global::App.Scripts.QuickPassScript.ClearStdin).Method);
      }
      @___context.DeclareFunction(clearStdinDesc, "clearStdin");
      // Pushes an empty argument frame that ClearStdin's stack wrapper removes.
      @___context.Stack.AddFrame();
      global::PHP.Core.ScriptContext.CallVoid(@locals, (global::PHP.Core.NamingContext)null, (object)"clearStdin", (string)null, ref clearStdinSite1, @___context);
      if (generateRandomStringDesc == null)
      {
        generateRandomStringDesc=new global::PHP.Core.Reflection.PhpRoutineDesc(global::PHP.Core.Reflection.PhpMemberAttributes.Static, new global::PHP.Core.RoutineDelegate(global::App.Scripts.QuickPassScript.GenerateRandomString), (bool)true);
        new global::PHP.Core.Reflection.PurePhpFunction(generateRandomStringDesc, "generateRandomString", new global::System.Func<global::PHP.Core.ScriptContext, object, object>(global::App.Scripts.QuickPassScript.GenerateRandomString).Method);
      }
      @___context.DeclareFunction(generateRandomStringDesc, "generateRandomString");
      global::PHP.Core.ScriptContext.Echo("For (optional): ",@___context);
      // A failed open is stored as false, as in PHP, and ReadHandleLine then reports a
      // non-resource value.
      global::PHP.Core.Operators.SetVariable(@___context, @locals, "handlefor", (object)(((object)global::PHP.Library.PhpFile.Open("php://stdin", "r")) ?? ((object)false)));
      global::PHP.Core.Operators.SetVariable(@___context, @locals, "linefor", ReadHandleLine(global::PHP.Core.Operators.GetVariable(@___context, @locals, "handlefor")));
			// The source position is recorded in the context just before the regex call.
			@___context.EvalLine = 21;
			@___context.EvalColumn = 12;
			@___context.EvalId = -1;
			@___context.EvalRelativeSourcePath = "quickpass.php";
      // Removes every whitespace run, including the trailing newline, so " my site\n" becomes
      // "mysite".
      global::PHP.Core.Operators.SetVariable(@___context, @locals, "linefor", (object)global::PHP.Library.PerlRegExp.Replace(@___context, (global::PHP.Core.Reflection.DObject)null, @locals, "/\\s+/", "", global::PHP.Core.Operators.GetVariable(@___context, @locals, "linefor")));
      // Each prompt uses its own stdin handle, which is closed before the next prompt opens
      // another.
      CloseHandle(global::PHP.Core.Operators.GetVariable(@___context, @locals, "handlefor"));
      @___context.Stack.AddFrame();
      global::PHP.Core.ScriptContext.CallVoid(@locals, (global::PHP.Core.NamingContext)null, (object)"clearStdin", (string)null, ref clearStdinSite2, @___context);
      global::PHP.Core.ScriptContext.Echo("Length (default 16): ",@___context);
      global::PHP.Core.Operators.SetVariable(@___context, @locals, "handle", (object)(((object)global::PHP.Library.PhpFile.Open("php://stdin", "r")) ?? ((object)false)));
      global::PHP.Core.Operators.SetVariable(@___context, @locals, "line", ReadHandleLine(global::PHP.Core.Operators.GetVariable(@___context, @locals, "handle")));
			@___context.EvalLine = 27;
			@___context.EvalColumn = 9;
			@___context.EvalId = -1;
			@___context.EvalRelativeSourcePath = "quickpass.php";
      // Strips the length entry in the same way, so "1 6\n" becomes "16".
      global::PHP.Core.Operators.SetVariable(@___context, @locals, "line", (object)global::PHP.Library.PerlRegExp.Replace(@___context, (global::PHP.Core.Reflection.DObject)null, @locals, "/\\s+/", "", global::PHP.Core.Operators.GetVariable(@___context, @locals, "line")));
      CloseHandle(global::PHP.Core.Operators.GetVariable(@___context, @locals, "handle"));
      @___context.Stack.AddFrame();
      global::PHP.Core.ScriptContext.CallVoid(@locals, (global::PHP.Core.NamingContext)null, (object)"clearStdin", (string)null, ref clearStdinSite3, @___context);
      // A blank or non-numeric entry converts to 0 and is replaced with 24, so that length is used
      // when nothing usable was typed.
      if (global::PHP.Core.PhpComparer.CompareEq(global::PHP.Core.Convert.ObjectToInteger(global::PHP.Core.Operators.GetVariable(@___context, @locals, "line")), 0)) global::PHP.Core.Operators.SetVariable(@___context, @locals, "line", 24);
      // At this point any non-zero integer passes, including negative ones, which produce an empty
      // password because the generating loop never runs.
      if (global::PHP.Core.Convert.ObjectToBoolean(global::PHP.Core.Convert.ObjectToInteger(global::PHP.Core.Operators.GetVariable(@___context, @locals, "line"))))
      {
        // Pushes the integer length as the single argument that the GenerateRandomString wrapper
        // reads with PeekValueOptional(1).
        @___context.Stack.AddFrame((object)(global::PHP.Core.Convert.ObjectToInteger(global::PHP.Core.Operators.GetVariable(@___context, @locals, "line"))));
        global::PHP.Core.Operators.SetVariable(@___context, @locals, "passvar", (object)(global::PHP.Core.ScriptContext.CallValue(@locals, (global::PHP.Core.NamingContext)null, (object)"generateRandomString", (string)null, ref generateRandomStringSite, @___context)));
        @___context.Stack.AddFrame();
        global::PHP.Core.ScriptContext.CallVoid(@locals, (global::PHP.Core.NamingContext)null, (object)"clearStdin", (string)null, ref clearStdinSite4, @___context);
        global::PHP.Core.ScriptContext.Echo("Generated pass: ",@___context);
        global::PHP.Core.ScriptContext.Echo(global::PHP.Core.Operators.GetVariable(@___context, @locals, "passvar"),@___context);
        // Nine line breaks follow the password as spacing before the clipboard message.
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        // Builds the command "echo <password>| clip" and runs it through the shell; its output is
        // not used.
        global::PHP.Library.Shell.Exec(global::PHP.Core.Convert.ObjectToString(global::PHP.Core.Operators.Concat(new object[]{"echo ", global::PHP.Core.Operators.GetVariable(@___context, @locals, "passvar"), "| clip"})));
        global::PHP.Core.ScriptContext.Echo("(Copied to clipboard)",@___context);
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        // The file is written only when the name entered at the first prompt is non-empty after
        // whitespace stripping.
        if (global::PHP.Core.PhpComparer.CompareOp(global::PHP.Library.PhpStrings.Length(global::PHP.Core.Operators.GetVariable(@___context, @locals, "linefor")), 0) > 0)
        {
          // The path is Vault\ plus the name plus .pass, so "mail" gives Vault\mail.pass, and the
          // file holds only the password text.
          global::PHP.Library.PhpFile.WriteContents(global::PHP.Core.Convert.ObjectToString(global::PHP.Core.Operators.Concat(new object[]{"Vault\\", global::PHP.Core.Operators.GetVariable(@___context, @locals, "linefor"), ".pass"})), global::PHP.Core.Operators.GetVariable(@___context, @locals, "passvar"));
          global::PHP.Core.ScriptContext.Echo("(Saved to vault)",@___context);
          global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        }
        global::PHP.Core.ScriptContext.Echo(@___context.GetConstantValue("PHP_EOL", null),@___context);
        global::PHP.Core.ScriptContext.Echo("QuickPass by JalvaRex",@___context);
        // Reads and discards one more line, so the program waits for Enter before main returns.
        global::PHP.Core.Operators.SetVariable(@___context, @locals, "handlehalt", (object)(((object)global::PHP.Library.PhpFile.Open("php://stdin", "r")) ?? ((object)false)));
        global::PHP.Core.Operators.SetVariable(@___context, @locals, "linehalt", ReadHandleLine(global::PHP.Core.Operators.GetVariable(@___context, @locals, "handlehalt")));
        CloseHandle(global::PHP.Core.Operators.GetVariable(@___context, @locals, "handlehalt"));
      }
      else
      {
        // Prints the abort message and ends script execution through the context's Die.
        global::PHP.Core.ScriptContext.Echo("ABORTING!\n",@___context);
        @___context.Die(null);
      }
      return null;
    }

    /// <summary>
    /// Follows PHP fgets behaviour: a non-null value that is not a resource raises an implicit-cast
    /// warning and gives false, and a null read result also becomes false.
    /// </summary>
    private static object ReadHandleLine(object handle)
    {
      global::PHP.Core.PhpResource resource = handle as global::PHP.Core.PhpResource;
      object line;
      if (handle != null && resource == null)
      {
        global::PHP.Core.PhpException.InvalidImplicitCast(handle, "resource", "fgets");
        line = null;
      }
      else
      {
        line = global::PHP.Library.PhpFile.ReadLine(resource);
      }
      return line ?? (object)false;
    }

    /// <summary>
    /// Follows PHP fclose behaviour: a non-resource value only raises the warning, and nothing is
    /// closed.
    /// </summary>
    private static void CloseHandle(object handle)
    {
      global::PHP.Core.PhpResource resource = handle as global::PHP.Core.PhpResource;
      if (handle != null && resource == null)
      {
        global::PHP.Core.PhpException.InvalidImplicitCast(handle, "resource", "fclose");
        return;
      }
      global::PHP.Library.PhpFile.Close(resource);
    }

    #region Constructors

    static QuickPass()
    {
      // Builds the type descriptor from the runtime type handle before any static member of
      // QuickPass is used.
      TypeDesc=global::PHP.Core.Reflection.PhpTypeDesc.Create(typeof(QuickPass).TypeHandle);
    }

    /// <summary>
    /// Static PHP fields initialization (statics, constants, ...).
    /// </summary>
    /// <param name="context">Current script context.</param>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static void __InitializeStaticFields(global::PHP.Core.ScriptContext context)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QuickPass"/> class.
    /// </summary>
    /// <param name="context">Current script context.</param>
    /// <param name="newInstance"><B>True</B> when called by .ctor.</param>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public QuickPass(global::PHP.Core.ScriptContext context, bool newInstance)
      : base(context,newInstance)
    {
	    // Only an exact QuickPass instance takes this descriptor, so a derived class keeps the one
	    // set by its own constructor.
	    if (this.GetType() == typeof(QuickPass)) this.typeDesc=TypeDesc;
      InitFields(context);
      __InitializeStaticFields(context);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QuickPass"/> class.
    /// </summary>
    /// <param name="context">Current script context.</param>
    /// <param name="caller">Stack type descriptor (not important).</param>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public QuickPass(global::PHP.Core.ScriptContext context, global::PHP.Core.Reflection.DTypeDesc caller)
      : this(context,true)
    {
      // Removes the frame that the caller pushed for a PHP-level new expression.
      context.Stack.RemoveFrame();
    }

    /// <summary>
    /// Serialization constructor.
    /// </summary>
    /// <remarks>
    /// Called during deserialization.
    /// </remarks>
    protected QuickPass(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
      : base (info,context)
    {
      // Deserialization gets no context argument, so the current thread's context is used instead.
      __InitializeStaticFields(global::PHP.Core.ScriptContext.CurrentContext);
    }

    private void InitFields(global::PHP.Core.ScriptContext context)
    {
    }

    #endregion
    /// <summary>
    /// Exposes main as a static PHP method through its stack-calling delegate.
    /// </summary>
    private static void __PopulateTypeDesc(global::PHP.Core.Reflection.PhpTypeDesc desc)
    {
      desc.AddMethod("main", global::PHP.Core.Reflection.PhpMemberAttributes.Static, new global::PHP.Core.RoutineDelegate(main));
    }
  }

#endregion
}
