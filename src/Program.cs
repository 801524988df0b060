/*
 * Starts a script-hosting Windows Forms application. The static constructor loads five library
 * assemblies from embedded resources into the shared table `list`, keyed by full name, and hooks
 * assembly resolution. Main then sets up Windows Forms and calls RunCode. RunCode merges more
 * resource assemblies into `list`, unhooks the resolver, registers the five libraries with a
 * plugin manager and runs two script units from the entry assembly.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;

using Produire;

partial class MainClass
{
	static ScriptEngine se;
	public static Dictionary<string, Assembly> list = new Dictionary<string, Assembly>();
	static ResourceManager rm = new ResourceManager("CSVClip.PApplication", typeof(MainClass).Assembly);

	/// <summary>
	/// On the first request for a name, this stores null before loading, so a failed load returns
	/// null instead of retrying. A loaded assembly is stored under its own full name, so the call
	/// returns it only when that name equals the requested one.
	/// </summary>
	private static Assembly Resolve(object sender, ResolveEventArgs args)
	{
		string key = args.Name;
		if (!list.ContainsKey(key))
		{
			list[key] = null;
			try
			{
				Assembly v = Assembly.Load((byte[])rm.GetObject(key));
				list[v.FullName] = v;
			}
			catch
			{
			}
		}
		return list[key];
	}

	internal void RunCode(string[] arr)
	{
		list = TypeModel.PluginManager.GetResourceAssemblies(list);

		// After this line, the handler no longer serves assemblies from `list`.
		AppDomain.CurrentDomain.AssemblyResolve -= Resolve;

		TypeModel.PluginManager.LoadBaseLibrary();

		var pm = new TypeModel.PluginManager();
		// Each key must exactly match a full name already stored in `list`, or the indexer throws
		// KeyNotFoundException.
		pm.LoadAsStandard(list["utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "utopiat.Host.dll");
		pm.LoadAsStandard(list["Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "Produire.Core.dll");
		pm.LoadAsStandard(list["Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "Produire.WinControl.dll");
		pm.LoadAsStandard(list["Produire.Data.Base, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "Produire.Data.Base.dll");
		pm.LoadAsStandard(list["Produire.Office, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"], "Produire.Office.dll");

		ScriptEngine.SetMessageNotifierName("Produire.CoreLibrary.WinFormMessageNotifier, Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11");
		se = new ScriptEngine();
		se.ApplicationArguments = arr;
		se.SetInvokeControl();
		se.LoadAppResource("CSVClip.PApplication");
		var units = Parser.SourceUnit.Load(Assembly.GetEntryAssembly(), "CSVClip", new String[]
		{
			"csv_opener.rdrx","csv_clip.rdrx",
		});
		se.Run(units, pm);
	}

	static MainClass()
	{
		// The handler is attached before the loads below, so their failures reach it.
		AppDomain.CurrentDomain.UnhandledException += HandleException;
		Assembly s;
		s = Assembly.Load((byte[])rm.GetObject("utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11")); list[s.FullName] = s;
		s = Assembly.Load((byte[])rm.GetObject("Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11")); list[s.FullName] = s;
		s = Assembly.Load((byte[])rm.GetObject("Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11")); list[s.FullName] = s;
		s = Assembly.Load((byte[])rm.GetObject("Produire.Data.Base, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11")); list[s.FullName] = s;
		s = Assembly.Load((byte[])rm.GetObject("Produire.Office, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")); list[s.FullName] = s;
		// The resolver is attached only after `list` holds the preloaded assemblies.
		AppDomain.CurrentDomain.AssemblyResolve += Resolve;
	}
	
	static void HandleException(object sender, UnhandledExceptionEventArgs e)
	{
		MessageBox.Show(e.ExceptionObject.ToString());
	}

	[STAThread]
	public static void Main(string[] arr)
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		RuntimeHelper.InitApp();

		new MainClass().RunCode(arr);
	}
}
