// Splash shown while HidsSearch looks for balances. The logo art is not among the sources: a blank placeholder.
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BrameTia
  {
  public class LogoScreen : Form
    {
    public LogoScreen()
      {
      this.FormBorderStyle = FormBorderStyle.None;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Size = new Size( 480 , 240 );
      this.BackColor = Color.White;
      this.ShowInTaskbar = false;
      this.TopMost = true;
      }

    public static void LogoScreenShow()
      {
      using ( LogoScreen Logo = new LogoScreen() )
        {
        Logo.Show();
        while ( AppForm.HidsFound != null && AppForm.HidsFound.HidsStatus < 0 )
          {
          // DoEvents keeps the splash painting, because this loop holds the thread that owns the
          // form.
          Application.DoEvents();
          Thread.Sleep( 50 );
          }
        Logo.Close();
        }
      }
    }
  }
