using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using NGApplicationManager;
using NGSolutionGlobals;
using Xunit;

/// <summary>
/// The manager as the program has it, its trees changed on a dispatcher of the tests' own. Each
/// test starts with no scanner attached and an empty offline list.
/// </summary>
[Collection("DSL")]
public abstract class DSLTestBase
{
	protected static readonly DSLManager DSL = ApplicationManager.GetManager().DSL;
	protected static readonly string ScannersFile = SettingsReader.GetPath("Scanners.xml");

	static DSLTestBase()
	{
		Dispatcher dispatcher = null;
		using (ManualResetEventSlim started = new ManualResetEventSlim())
		{
			new Thread(() => { dispatcher = Dispatcher.CurrentDispatcher; started.Set(); Dispatcher.Run(); }) { IsBackground = true }.Start();
			started.Wait();
		}
		DSL.SetDispatcher(dispatcher);
		DSL.InitDSL();
	}

	protected DSLTestBase()
	{
		DSL.HotSwap = false;
		Attach();
		DSL.ClearOfflineList();
	}

	/// <summary>
	/// Writes Scanners.xml with the given "serial model firmware" scanners and refreshes.
	/// </summary>
	protected static void Attach(params string[] scanners)
	{
		WriteScanners(scanners);
		RunAndWait(() => DSL.RefreshOnlineScannerListAsync());
	}

	protected static void WriteScanners(params string[] scanners)
	{
		new XElement("scanners", scanners.Select(s => s.Split(' ')).Select(s => new XElement("scanner",
			new XAttribute("serial", s[0]), new XAttribute("model", s[1]), new XAttribute("firmware", s[2]), new XAttribute("configuration", ""))))
			.Save(ScannersFile);
	}

	/// <summary>
	/// Runs the action and waits for the DSLAsyncCommandCompleted events that it brings.
	/// </summary>
	protected static void RunAndWait(Action action, int completions = 1)
	{
		using (CountdownEvent completed = new CountdownEvent(completions))
		{
			// A change of Scanners.xml may bring one refresh more than awaited.
			EventHandler handler = (sender, e) => { if (!completed.IsSet) completed.Signal(); };
			DSL.DSLAsyncCommandCompleted += handler;
			action();
			bool done = completed.Wait(10000);
			DSL.DSLAsyncCommandCompleted -= handler;
			Assert.True(done);
		}
	}

	protected static ScannerEx Online(string serial)
	{
		return DSL.OnlineScannerTree.Single(s => s.Scanner.SerialNumber == serial);
	}

	/// <summary>
	/// An attribute of the scanner in Scanners.xml.
	/// </summary>
	protected static string Driver(string serial, string attribute)
	{
		return (string)XDocument.Load(ScannersFile).Root.Elements().Single(s => (string)s.Attribute("serial") == serial).Attribute(attribute);
	}

	protected static string WriteFile(string name, string text)
	{
		string file = Path.Combine(Path.GetTempPath(), name);
		File.WriteAllText(file, text);
		return file;
	}
}
