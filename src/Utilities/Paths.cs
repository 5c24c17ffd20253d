/*
 * Builds machine-wide directory paths from the common application data folder and the Program
 * Files folder, either bare or joined with one fixed subdirectory name.
 */
using System.IO;

namespace Telranor.Utilities
{
	public static class Paths
	{
		public const string GENERAL_DEVICES_DIRECTORY_NAME = "Northwind Systems";

		public static string GetGdAppDataDirectory()
		{
			return Path.Combine(GetAppDataDirectory(), GENERAL_DEVICES_DIRECTORY_NAME);
		}

		public static string GetAppDataDirectory()
		{
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
		}

		public static string GetGdProgramFilesDirectory()
		{
			return Path.Combine(GetProgramFilesDirectory(), GENERAL_DEVICES_DIRECTORY_NAME);
		}

		public static string GetProgramFilesDirectory()
		{
			// The 32-bit Program Files folder is preferred, and the standard Program Files special
			// folder is used only when this variable is unset or empty.
			string programFilesDirectory = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
			if (string.IsNullOrEmpty(programFilesDirectory))
			{
				programFilesDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			}

			return programFilesDirectory;
		}
	}
}
