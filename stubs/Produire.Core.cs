// Stand-in for Produire.Core, the Produire runtime's script engine, with only the members MainClass calls.
// It does not interpret Produire: Run reports the script, the libraries loaded and the arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;

namespace Produire
{
    public class ScriptEngine
    {
        public string[] ApplicationArguments;
        Produire.Debugger.ConsoleDebugger debugHost;

        static public void SetMessageNotifierName(string name)
        {
        }

        public void SetDreamer()
        {
        }

        public void SetDebugHost(Produire.Debugger.ConsoleDebugger host)
        {
            debugHost = host;
        }

        public void Run(ProduireFile file, Produire.TypeModel.PluginManager pm)
        {
            debugHost.WriteLine("script: " + file.FileName);
            debugHost.WriteLine(file.Text);
            debugHost.WriteLine("libraries: " + string.Join(" ", pm.FileNames));
            debugHost.WriteLine("arguments: " + string.Join(" ", Array.ConvertAll(ApplicationArguments, a => "\"" + a + "\"")));
        }
    }

    public class ProduireFile
    {
        public string FileName;
        public string Text;

        static public ProduireFile Load(Assembly assembly, string ns, string fileName)
        {
            Stream stream = assembly.GetManifestResourceStream(ns + "." + fileName);
            if (stream == null)
                return null;
            ProduireFile file = new ProduireFile();
            file.FileName = fileName;
            using (StreamReader reader = new StreamReader(stream))
                file.Text = reader.ReadToEnd();
            return file;
        }
    }
}

namespace Produire.TypeModel
{
    public class PluginManager
    {
        public List<string> FileNames = new List<string>();

        static public Dictionary<string, Assembly> GetResourceAssemblies(Dictionary<string, Assembly> list)
        {
            Assembly entry = Assembly.GetEntryAssembly();
            foreach (string resource in entry.GetManifestResourceNames())
            {
                if (!resource.EndsWith(".resources"))
                    continue;
                using (ResourceReader reader = new ResourceReader(entry.GetManifestResourceStream(resource)))
                    foreach (DictionaryEntry item in reader)
                    {
                        byte[] bytes = item.Value as byte[];
                        if (bytes == null)
                            continue;
                        string simpleName = new AssemblyName((string)item.Key).Name;
                        Assembly found = null;
                        foreach (Assembly a in list.Values)
                            if (a.GetName().Name == simpleName)
                                found = a;
                        list[(string)item.Key] = found ?? Assembly.Load(bytes);
                    }
            }
            return list;
        }

        static public void LoadBaseLibrary()
        {
        }

        public void LoadAsStandard(Assembly assembly, string fileName)
        {
            FileNames.Add(fileName);
        }
    }
}

namespace Produire.Debugger
{
    public class ConsoleDebugger
    {
        public void WriteLine(string text)
        {
            Console.WriteLine(text);
        }
    }
}
