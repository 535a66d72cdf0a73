/*
 * Starts the updater: command-line arguments are parsed into the shared UpConfig singleton, a
 * config path is settled, and the config is initialized. Then the user may pick an area, the
 * network is checked, and one of two paths runs: a file check with a repair form, or the main
 * update form. Failed initialization, a failed network check or a caught exception ends the
 * process with exit code 0. Assemblies that fail to load normally are loaded from a subfolder of
 * the base directory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using TelneRa;
using CyviLia.Bizlogic;
namespace UpdateLauncher
{
	internal static class UpdateStarter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// The handler is attached before UpConfig and the forms are first used, so their
			// dependencies can be found through OnAssemblyResolve.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				// Each argument is tested against the prefixes in this order, and the first branch
				// that matches is the only one applied.
				if (arg.StartsWith(ModuleLoader.MemoryPatcher.DecodeResourceString(7922)))
				{
					UpConfig.Instance.UpStyle = ModuleLoader.MemoryPatcher.DecodeResourceString(7948);
				}
				else if (arg.StartsWith(ModuleLoader.MemoryPatcher.DecodeResourceString(7972)))
				{
					UpConfig.Instance.UpStyle = ModuleLoader.MemoryPatcher.DecodeResourceString(7990);
				}
				else if (arg.StartsWith(ModuleLoader.MemoryPatcher.DecodeResourceString(8006)))
				{
					UpConfig.Instance.UpStyle = ModuleLoader.MemoryPatcher.DecodeResourceString(8032);
				}
				else if (arg.StartsWith(ModuleLoader.MemoryPatcher.DecodeResourceString(8056)))
				{
					// Only the text before the first comma of the remainder is kept, so for a
					// remainder of 123,456 MainHandle becomes 123.
					UpConfig.Instance.MainHandle = arg.Substring(ModuleLoader.MemoryPatcher.DecodeResourceString(8072).Length).Split(new char[]
					{
						','
					})[0];
				}
				else if (arg.StartsWith(ModuleLoader.MemoryPatcher.DecodeResourceString(8090)))
				{
					UpConfig.Instance.CurrentVersion = arg.Substring(ModuleLoader.MemoryPatcher.DecodeResourceString(8110).Length);
				}
				else if (!arg.StartsWith(ModuleLoader.MemoryPatcher.DecodeResourceString(8132)))
				{
					// Unmatched arguments are joined onto ConfigPath, so a path split across
					// several arguments is rebuilt; a null ConfigPath concatenates as empty.
					UpConfig.Instance.ConfigPath = UpConfig.Instance.ConfigPath + ModuleLoader.MemoryPatcher.DecodeResourceString(8138) + arg;
				}
			}
			if (UpConfig.Instance.ConfigPath != null)
			{
				// Strips leading spaces that the join can leave before the first piece.
				UpConfig.Instance.ConfigPath = UpConfig.Instance.ConfigPath.TrimStart(new char[]
				{
					' '
				});
			}
			if (string.IsNullOrEmpty(UpConfig.Instance.ConfigPath))
			{
				// With no path argument, a file beside the executable is used.
				UpConfig.Instance.ConfigPath = Application.StartupPath + ModuleLoader.MemoryPatcher.DecodeResourceString(8144);
			}
			if (!UpConfig.Instance.Init())
			{
				Environment.Exit(0);
				return;
			}
			// The dialog is modal, so startup waits until an area is chosen or the dialog closes.
			if (string.IsNullOrEmpty(UpConfig.Instance.MainArea))
			{
				SelUrlForm sel = new SelUrlForm();
				sel.ShowDialog();
			}
			Log2.InsertLog(ModuleLoader.MemoryPatcher.DecodeResourceString(8174));
			bool networkOk = UpConfig.Instance.CheckNetwork();
			if (!networkOk)
			{
				Environment.Exit(0);
				return;
			}
			try
			{
				// Only this style takes the verify-and-repair path; if the files check out, the
				// process exits without a window, and other styles continue to MainForm.
				if (UpConfig.Instance.UpStyle == ModuleLoader.MemoryPatcher.DecodeResourceString(8186))
				{
					UpConfig.Instance.CheckXml = Application.StartupPath + ModuleLoader.MemoryPatcher.DecodeResourceString(8210);
					bool filesVerified = FileVerifier.VerifyFiles();
					if (filesVerified)
					{
						Environment.Exit(0);
						return;
					}
					Application.Run(new RepairMainForm());
					return;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ModuleLoader.MemoryPatcher.DecodeResourceString(8250) + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Environment.Exit(0);
				return;
			}
			MainForm mainForm = new MainForm();
			try
			{
				bool hasUpdate = mainForm.CheckHasUpdate();
				// For this style, finding no update ends the process without showing MainForm.
				if (UpConfig.Instance.UpStyle == ModuleLoader.MemoryPatcher.DecodeResourceString(8278) && !hasUpdate)
				{
					Environment.Exit(0);
					return;
				}
			}
			catch (Exception ex2)
			{
				MessageBox.Show(ModuleLoader.MemoryPatcher.DecodeResourceString(8302) + ex2.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Environment.Exit(0);
				return;
			}
			Application.Run(mainForm);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Loads the simple name of the requested assembly, the part before the first comma,
			// from the subfolder, formatted through the decoded pattern.
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ModuleLoader.MemoryPatcher.DecodeResourceString(8330));
			path = Path.Combine(path, args.Name.Split(new char[]
			{
				','
			})[0]);
			path = string.Format(ModuleLoader.MemoryPatcher.DecodeResourceString(8340), path);
			return Assembly.LoadFrom(path);
		}
	}
}
