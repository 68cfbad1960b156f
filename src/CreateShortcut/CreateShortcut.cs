using System;
using System.Diagnostics;
using System.IO;

namespace CreateShortcut
{
	/// <summary> Класс синхронизации ярлыка на рабочем столе
	/// </summary>
	public class CreateShortcut
	{
		/// <summary>Функция копирования запущенного приложения и создания ярлыка
		/// </summary>
		/// <param name="Hotkey">"Ctrl+Shift+O" и т.п.</param>
		/// <param name="Description">Описание</param>
		public static void MakeShortcut(string Hotkey, string Description)
		{
			// A null path means the copy failed, and then the shortcut is left untouched.
			string AppDesktopPath = MakeCopyToAplicationPath(out var NameWithoutExtension);          //Копируем приложение, если успешно получаем путь к копии, иначе работать в любом случае не определенное состояние

			if (AppDesktopPath is null) return;

			try
			{
				var shell = new IWshRuntimeLibrary.WshShell();

				// CreateShortcut opens the existing .lnk when there is one, otherwise a new one.
				// Nothing is written until Save.
				var shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + NameWithoutExtension + ".lnk");

				// When the target already points at the copy, the hotkey and description stay as
				// they are.
				if (AppDesktopPath == shortcut.TargetPath) return;                                  //Путь не изменился.... пустые операции

				shortcut.Hotkey = Hotkey;
				shortcut.Description = Description;
				shortcut.WorkingDirectory = Path.GetDirectoryName(AppDesktopPath);
				shortcut.WindowStyle = 1;
				// The icon comes from the copied executable, the same path as the target.
				shortcut.IconLocation = shortcut.TargetPath = AppDesktopPath;

				shortcut.Save();
			}
			catch (ArgumentException E)
			{
				Trace.WriteLine("Shortcut.Save" + E.Message);
			}

		}

		/// <summary>Функция копирования запущенного приложения .
		/// </summary>
		/// <param name="NameWithoutExtension">Имя приложения без расширения</param>
		/// <returns>null если копия не создана</returns>
		private static string MakeCopyToAplicationPath(out string NameWithoutExtension)
		{
			string AppPath = System.Windows.Forms.Application.ExecutablePath;	//Путь текущего запущенного приложения
			var AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			var destPath = "\\";

			string AppFolderPath;

			NameWithoutExtension = Path.GetFileNameWithoutExtension(AppPath);

			// For example, BrameTia.exe gives AppData\BrameTia\BrameTia.exe.
			AppFolderPath = AppDataPath + destPath + NameWithoutExtension; //Путь приложения в папке 

			string AppDesktopPath = AppFolderPath + "\\" + NameWithoutExtension+".exe"; //Путь копии приложения в папке AppData

			// When the copy itself is running, nothing is copied, and its path is still returned
			// so the shortcut is refreshed.
			if (AppPath == AppDesktopPath) return AppPath;                                   //Если это та же программа (глюк посли установки по новой версии, то все равно работаем, потому что обновляем ярлык..

			try
			{
				// A failure here is only traced; File.Copy then fails and the method returns null.
				Directory.CreateDirectory(AppFolderPath);			// Ensure the target destination exists.
			}
			catch (Exception E)
			{
				Trace.WriteLine("Directory.CreateDirectory" + E.Message);
			}

			try
			{
				// Overwrite is on, so the copy is replaced on each launch from elsewhere.
				File.Copy(AppPath, AppDesktopPath,true);									//Копируем с заменой
			}
			catch(Exception E)
			{
				Trace.WriteLine("File.Copy" + E.Message);
				return null;
			}

			return AppDesktopPath;

		}
	}
}
