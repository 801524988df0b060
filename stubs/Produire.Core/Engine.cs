// Stand-in for the script engine in Produire.Core: Run prints what the launcher hands over and
// interprets no script.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Produire
{
	public static class RuntimeHelper
	{
		public static void InitApp()
		{
		}
	}

	public class ScriptEngine
	{
		static string messageNotifierName;
		public string[] ApplicationArguments;

		public static void SetMessageNotifierName(string name)
		{
			messageNotifierName = name;
		}

		public void SetInvokeControl()
		{
		}

		public void LoadAppResource(string name)
		{
		}

		public void Run(Parser.SourceUnit units, TypeModel.PluginManager plugins)
		{
			foreach (string unit in units.Names)
				Console.WriteLine("unit: " + unit);
			foreach (var library in plugins.Standard)
				Console.WriteLine("library: " + library.Key + " = " + library.Value.FullName);
			Console.WriteLine("arguments: \"" + string.Join("\" \"", ApplicationArguments) + "\"");
		}
	}
}

namespace Parser
{
	public class SourceUnit
	{
		public string[] Names;

		public static SourceUnit Load(Assembly assembly, string space, string[] names)
		{
			return new SourceUnit { Names = Array.ConvertAll(names, name => space + "." + name) };
		}
	}
}

namespace TypeModel
{
	public class PluginManager
	{
		public Dictionary<string, Assembly> Standard = new Dictionary<string, Assembly>();

		// The stand-ins are unsigned, so names match without their PublicKeyToken.
		public static Dictionary<string, Assembly> GetResourceAssemblies(Dictionary<string, Assembly> list)
		{
			return new Dictionary<string, Assembly>(list, new NameWithoutToken());
		}

		public static void LoadBaseLibrary()
		{
		}

		public void LoadAsStandard(Assembly assembly, string fileName)
		{
			Standard[fileName] = assembly;
		}
	}

	class NameWithoutToken : IEqualityComparer<string>
	{
		static string Strip(string name)
		{
			return name.Split(new[] { ", PublicKeyToken=" }, StringSplitOptions.None)[0];
		}

		public bool Equals(string x, string y)
		{
			return Strip(x) == Strip(y);
		}

		public int GetHashCode(string name)
		{
			return Strip(name).GetHashCode();
		}
	}
}
