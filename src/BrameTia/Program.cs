/*
 * Makes the BrameTia shortcut with Ctrl+Shift+B, sets visual styles and GDI+ text rendering before
 * any window exists, then runs AppForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace BrameTia
  {
  static class Program
    {
    [STAThread]
    static void Main()
      {
      CreateShortcut.CreateShortcut.MakeShortcut( "Ctrl+Shift+B" , "BrameTia" );
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault( false );
      Application.Run( new AppForm() );
      }
    }
  }
