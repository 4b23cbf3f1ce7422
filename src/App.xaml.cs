/*
 * Relaunches a sibling executable with the RunAs verb, passing along this process's arguments
 * re-quoted, then waits for it and exits with its exit code. Startup joins the arguments through
 * QuoteArgument before launching. A launch failure shows a resource message and exits with -99,
 * except native error 1223, which exits with 1223 and no message.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using Launcher.Properties;

namespace Launcher
{
	public partial class App : Application
	{

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				var args = new StringBuilder();
				var count = 0;
				foreach (var arg in e.Args)
				{
					if(count > 0) args.Append(" ");
					args.Append(QuoteArgument(arg));
					++count;
				}
                var startInfo = new ProcessStartInfo();
				// The relative FileName is paired with the launcher's own folder as its working
				// directory.
				startInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				startInfo.FileName = "AssetTag_x64.exe";
                startInfo.Verb = "RunAs";
				startInfo.Arguments = args.ToString();
				using(var proc = Process.Start(startInfo))
				{
					proc.WaitForExit();
					// The app ends with the child's exit code.
					Shutdown(proc.ExitCode);
				}
			}
			catch(Win32Exception w32ex)
			{
				var error_code = w32ex.NativeErrorCode;
				switch(error_code)
				{
					case 5:
						MessageBox.Show(Launcher.Properties.Resources.IDS_ERR_LAUNCH_ON_MENU, Launcher.Properties.Resources.IDS_APP_TITLE);
						Shutdown(-99);
						break;
					case 1223: // The operation was canceled by the user.
						Shutdown(1223);
						break;
					case 1312: // A specified logon session does not exist. It may already have been terminated.
						MessageBox.Show(Launcher.Properties.Resources.IDS_ERR_LAUNCH_ON_MENU, Launcher.Properties.Resources.IDS_APP_TITLE);
						Shutdown(-99);
						break;
					default:
						MessageBox.Show(Launcher.Properties.Resources.IDS_ERR_UNSUPPORTED_MODEL, Launcher.Properties.Resources.IDS_APP_TITLE);
						Shutdown(-99);
						break;
				}
			}
			catch(Exception)
			{
				MessageBox.Show(Launcher.Properties.Resources.IDS_ERR_UNSUPPORTED_MODEL, Launcher.Properties.Resources.IDS_APP_TITLE);
				Shutdown(-99);
			}
		}

		/// <summary>
		/// Wraps one argument in quotes so it parses back as a single argument, for example x\
		/// becomes "x\\".
		/// </summary>
		private static string QuoteArgument(string arg)
		{
			var quoted = new StringBuilder("\"");
			// Backslashes are counted rather than copied, because their escaping depends on what
			// follows them.
			var backslashes = 0;
			foreach (var c in arg)
			{
				if(c == '\\')
				{
					++backslashes;
					continue;
				}
				// A run of backslashes before a quote is doubled, plus one more to escape the
				// quote; before any other character the run is kept as is.
				if(c == '"') quoted.Append('\\', backslashes * 2 + 1);
				else quoted.Append('\\', backslashes);
				backslashes = 0;
				quoted.Append(c);
			}
			// A trailing run is doubled so the closing quote stays unescaped.
			quoted.Append('\\', backslashes * 2);
			quoted.Append('"');
			return quoted.ToString();
		}
	}
}
