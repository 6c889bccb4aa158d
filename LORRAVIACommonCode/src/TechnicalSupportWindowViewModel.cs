/*
 * Backs a technical-support dialog that shows a text report of program, build, architecture,
 * system and registration details and lets the user copy it. Crash details are appended when
 * given. The report is built once in the constructor, so later changes to the app information do
 * not reach it. A non-empty crash text also switches the title to a fatal-error wording and sets
 * HasCrashInfo.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode
{
	public class TechnicalSupportWindowViewModel : DialogViewModelBase
	{
		private IAppInformation appInfo;
		IClipboard clipboard;

		public TechnicalSupportWindowViewModel(IAppInformation appInfo, IClipboard clipboard, string? crashInfoText = null)
		{
			this.appInfo = appInfo;
			this.clipboard = clipboard;

			if (!string.IsNullOrEmpty(crashInfoText))
				Title = "Fatal error";
			else
				Title = "Technical Support";

			_techSupportText = CreateTechSupportString(appInfo, crashInfoText);
			HasCrashInfo = !string.IsNullOrEmpty(crashInfoText);

			// Hides the dialog's help button through the base-class flag.
			showHelpButton = false;
		}

		public override string DefaultTitle { get { return "Technical Support"; } }

		public static string CreateTechSupportString(IAppInformation app, string? crashInfoText = null)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Program: "); sb.Append(app.ProgramName);
			sb.Append("\nBuild: "); sb.Append(app.Version);
			sb.Append("\nBuild Date: "); sb.Append(app.BuildDateNoTime);
			// ProcessArchitecture describes the running process, so a 32-bit process on a 64-bit
			// system reports X86 and shows "32bit".
			sb.Append("\nBuild Architecture: "); sb.Append(ArchitectureToString(RuntimeInformation.ProcessArchitecture));
			sb.Append("\n\n"); sb.Append("System Info\n"); sb.Append(app.SystemInfoText);
			sb.Append("\n\n"); sb.Append(app.ExtendedRegistrationInfo);

			if (!string.IsNullOrEmpty(crashInfoText))
			{
				sb.Append("\n\nCrash Info\n");
				sb.Append(crashInfoText);
			}

			return sb.ToString();
		}

		public static string ArchitectureToString(Architecture architecture)
		{
			switch (architecture)
			{
				case Architecture.X64:
					return "64bit";
				case Architecture.X86:
					return "32bit";
				case Architecture.Arm:
					return "32bit ARM";
				case Architecture.Arm64:
					return "64bit ARM";
			}
			// Any other architecture yields an empty string, leaving the Build Architecture line
			// blank.
			return string.Empty;
		}

		readonly string _techSupportText;
		public string TechSupportText { get { return _techSupportText; } }
		public string supportForumURI { get { return WebURL.SUPPORT_URL; } }
		public bool HasCrashInfo { get; }

		RelayCommand? _copyCommand;
		/// <summary>
		/// The command is created on first access and reused afterwards.
		/// </summary>
		public ICommand CopyCommand { get { return _copyCommand ?? (_copyCommand = new RelayCommand(OnCopy)); } }

		void OnCopy()
		{
			// Any exception from the clipboard is swallowed, so a failed copy raises no error in
			// the dialog.
			try
			{
				clipboard.Clear();
				clipboard.SetText(TechSupportText);
			}
			catch (Exception)
			{
				//Something went horribly wrong. Nothing to do really!
			}			
		}
	}
}
