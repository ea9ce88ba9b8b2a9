/*
 * Runs a Produire script embedded in the entry assembly. The static constructor, which runs before
 * Main, loads six library assemblies from embedded resources into the shared list dictionary,
 * keyed by full name, and hooks Resolve. RunCode then passes list to the plugin manager and stores
 * what it returns, unhooks Resolve, registers the six libraries as standard plugins, configures
 * the script engine and runs the script. The lookups in RunCode depend on the static constructor
 * having filled list first.
 */
using System;
using Produire;
using Object=System.Object;

using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;

partial class MainClass
{ 
    static ScriptEngine se;
    
    static public Dictionary<string, Assembly> list = new Dictionary<string, Assembly>(); 
    /// <summary>
    /// Resource keys are assembly full names, and each value is the raw bytes of that assembly.
    /// </summary>
    static  ResourceManager rm = new ResourceManager("ProcessTsuisekiKun.PApplication",typeof(MainClass).Assembly);
    
    internal void RunCode(string[]  args )
    {
        // Any later list lookups by full name, including those in Resolve, go through the
        // dictionary returned here.
        list = Produire.TypeModel.PluginManager.GetResourceAssemblies(list);
        // From this point, only assemblies already held in list are registered; Resolve no longer
        // loads anything.
        AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(Resolve);
        Produire.TypeModel.PluginManager.LoadBaseLibrary();
        Produire.TypeModel.PluginManager  pm = new Produire.TypeModel.PluginManager();  
        pm.LoadAsStandard(list["utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"],  "utopiat.Host.dll");
        pm.LoadAsStandard(list["Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"],  "Produire.Core.dll");
        pm.LoadAsStandard(list["Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"],  "Produire.WinControl.dll");
        pm.LoadAsStandard(list["utopiat.Control, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"],  "utopiat.Control.dll");
        pm.LoadAsStandard(list["Produire.Data.Base, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"],  "Produire.Data.Base.dll");
        pm.LoadAsStandard(list["Produire.Data.Grid, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"],  "Produire.Data.Grid.dll");
        
        ScriptEngine.SetMessageNotifierName("Produire.ConsoleMessageNotifier, Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11");
        se = new ScriptEngine();
        se.ApplicationArguments = args;
        se.SetDreamer();
        se.SetDebugHost(new Produire.Debugger.ConsoleDebugger());

        // Load can return null, and in that case the method ends without running anything.
        ProduireFile runfile = ProduireFile.Load(Assembly.GetEntryAssembly(), "ProcessTsuisekiKun", "ProcessTsuisekiKun.rdrx");
        if (runfile != null)
		    se.Run(runfile, pm);
    }
    static Assembly Resolve(Object sender,  System.ResolveEventArgs e)
    {        
        string name = e.Name;
        // The null stored first acts as a negative cache, so a name that failed to load is not
        // retried.
        if(!list.ContainsKey(name))
        {
            list[name] = null;
            try
            {
                Assembly a = Assembly.Load((byte[])rm.GetObject(name));
                // The result is stored under its own FullName. If that differs from the requested
                // name, for example "X" versus "X, Version=…", then list[name] stays null and null
                // is returned.
                list[a.FullName] = a;
                
            }catch{}
        }
        
        return list[name];
    }

    static void HandleException(Object sender, UnhandledExceptionEventArgs e)
    {
        // Only logs the error; it does not stop the process from ending.
        Console.Error.WriteLine(e.ExceptionObject);
    }
    
    static MainClass()
    {
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(HandleException);

        Assembly a = Assembly.Load((byte[])rm.GetObject("utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
        list[a.FullName] = a;
        a = Assembly.Load((byte[])rm.GetObject("Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
        list[a.FullName] = a;
        a = Assembly.Load((byte[])rm.GetObject("Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
        list[a.FullName] = a;
        a = Assembly.Load((byte[])rm.GetObject("utopiat.Control, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
        list[a.FullName] = a;
        a = Assembly.Load((byte[])rm.GetObject("Produire.Data.Base, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
        list[a.FullName] = a;
        a = Assembly.Load((byte[])rm.GetObject("Produire.Data.Grid, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
        list[a.FullName] = a;
       
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Resolve);
    }
    
    [STAThreadAttribute]
    public static void Main(string[] args){
        
        new MainClass().RunCode(args);
 }
}
