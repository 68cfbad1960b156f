/*
 * Starts, runs and closes the main window of a tool for USB HID devices that a device search finds
 * at startup. AppLoad runs once and in a fixed order: a global named mutex keeps a single
 * instance, then the saved language and window geometry are read from RegistryKeyBrameTia, found
 * devices are listed and the first is opened through Wp, and each designer control is wrapped in
 * an App_ helper and given its text. It then shows the form and starts ThreadAppUser. That thread
 * loops about every 200 ms, running the Processing methods and marshalling InvokeAppUserRedraw to
 * the UI thread. AppClose acts only in the instance that created the mutex: it saves geometry and
 * language back and aborts both threads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using MyUtil;
using MyForm;
using MyForm.Control;
using Weight;
using Languages.BrameTia;
using UsbHids;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;

namespace BrameTia
  {
  public partial class AppForm : Form
    {
    /// <summary>
    /// Stays null until GetCurrProcessName has created a counter for the name; the memory read in
    /// InvokeAppUserRedraw is skipped while it is null.
    /// </summary>
    string? CurrProcessName = null;

    private System.Windows.Forms.TableLayoutPanel LayoutControl = default!;

    private System.Windows.Forms.Button Key_OnTare = default!;
    private System.Windows.Forms.Button Mode_CalibAuto = default!;

    private System.Windows.Forms.PictureBox pict_Column = default!;

    private System.Windows.Forms.TableLayoutPanel LayoutContur = default!;
    private System.Windows.Forms.PictureBox Pict_Logo = default!;

    private System.Windows.Forms.TableLayoutPanel LayoutCurrent = default!;

    private System.Windows.Forms.ToolTip Pict_Logo_Tip = default!;

    public System.Windows.Forms.Button Disp_Massa = default!;
    public System.Windows.Forms.TextBox Disp_5 = default!;
    public System.Windows.Forms.TextBox Disp_CalActive = default!;
    public System.Windows.Forms.TextBox Disp_NeedCal = default!;
    public System.Windows.Forms.TextBox Disp_Stab = default!;
    public System.Windows.Forms.TextBox Disp_Zero = default!;
    public System.Windows.Forms.TextBox Disp_Temp = default!;

    private System.Windows.Forms.ContextMenuStrip OnTareStrip = default!;
    private System.Windows.Forms.ToolStripMenuItem ResetStrip = default!;

    private System.Windows.Forms.MenuStrip CalibreStrip = default!;
    private System.Windows.Forms.ToolStripMenuItem CalibreToolStripMenuItem = default!;
    private System.Windows.Forms.ToolStripMenuItem CalibreStrip0 = default!;
    private System.Windows.Forms.ToolStripMenuItem CalibreStrip1 = default!;

    private System.Windows.Forms.MenuStrip LangStrip = default!;
    private System.Windows.Forms.ToolStripMenuItem LangStripItem = default!;
    private System.Windows.Forms.ToolStripMenuItem LangStripMenuItem0 = default!;
    private System.Windows.Forms.ToolStripMenuItem LangStripMenuItem00 = default!;
    private System.Windows.Forms.ToolStripMenuItem LangStripMenuItem01 = default!;
    private System.Windows.Forms.ToolStripMenuItem LangStripMenuItem1 = default!;
    private System.Windows.Forms.ToolStripMenuItem LangStripMenuItem10 = default!;
    private System.Windows.Forms.ToolStripMenuItem LangStripMenuItem11 = default!;

    private System.Windows.Forms.MenuStrip TimeStrip = default!;
    private System.Windows.Forms.ToolStripMenuItem TimeStripMenuItem = default!;
    private System.Windows.Forms.ToolStripMenuItem TimeStripMenuItem0 = default!;

    private System.Windows.Forms.MenuStrip UnitStrip = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStripItem = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStrip0 = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStrip1 = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStrip2 = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStrip3 = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStrip4 = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStrip5 = default!;
    private System.Windows.Forms.ToolStripMenuItem UnitStrip6 = default!;

    private System.Windows.Forms.MenuStrip SaveData = default!;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1 = default!;
    private System.Windows.Forms.ToolStripMenuItem SaveData0 = default!;
    private System.Windows.Forms.ToolStripMenuItem SaveData1 = default!;
    private System.Windows.Forms.ToolStripMenuItem SaveData2 = default!;
    private System.Windows.Forms.ToolStripMenuItem CalibreStrip3 = default!;
    private System.Windows.Forms.ToolStripMenuItem CalibreStrip2 = default!;
    private System.Windows.Forms.ToolStripMenuItem CalibreStrip4 = default!;

    private System.Windows.Forms.MenuStrip HidsStrip = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_00 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_01 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_02 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_03 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_04 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_05 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_06 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_07 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_08 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_09 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_10 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_11 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_12 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_13 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_15 = default!;
    private System.Windows.Forms.ToolStripMenuItem HidsStripItem_14 = default!;

    private System.Windows.Forms.ToolStripMenuItem ReloadStrip = default!;
    private System.Windows.Forms.ToolStripMenuItem SaveCurrentValue = default!;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = default!;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2 = default!;
    private System.Windows.Forms.ToolStripMenuItem OffStrip = default!;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2 = default!;

    private System.Windows.Forms.MenuStrip ModeStrip = default!;
    
    private System.Windows.Forms.ToolStripMenuItem ModeStripItem = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip0 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip1 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip2 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip20 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip21 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip22 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip3 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip30 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip31 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip4 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip40 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip41 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip42 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip43 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStripAdd = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip6 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip7 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip70 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip71 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip72 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip73 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip74 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip75 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip8 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip81 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip82 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip15 = default!;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3 = default!;

    private System.Windows.Forms.Button SampleID = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip5 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip50 = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip51 = default!;
    private System.Windows.Forms.MaskedTextBox IdMaskedText = default!;
    public System.Windows.Forms.VScrollBar IDvScroll = default!;
    private System.Windows.Forms.ToolStripMenuItem ModeStrip80 = default!;
    private System.Windows.Forms.ToolStripMenuItem SerialSetting10 = default!;
    private System.Windows.Forms.ToolStripMenuItem SerialSetting100 = default!;
    private System.Windows.Forms.ToolStripMenuItem SerialSetting101 = default!;
    private System.Windows.Forms.ToolStripMenuItem SerialSetting102 = default!;

    private System.ComponentModel.IContainer? components = null;
    
    /// <summary>
    /// Holds the device search only during AppLoad; its lists are copied into the Usb_ fields and
    /// the static is reset to null.
    /// </summary>
    public static UsbHids.HidsSearch? HidsFound = null;
    public static UsbHids.Hids UsbHIDs = new UsbHids.Hids();
    /// <summary>
    /// Named system-wide, so a second instance opening the same name learns through boolMutex that
    /// it did not create it.
    /// </summary>
    private System.Threading.Mutex? MUTEX = default!;

    public Wpoll Wp = default!;
    /// <summary>
    /// True only in the instance that created the mutex; AppClose does nothing when it is false.
    /// </summary>
    public Boolean boolMutex = default!;
    /// <summary>
    /// Index into the Usb_ lists of the opened device; AppLoad sets it to 0 when at least one
    /// device is found.
    /// </summary>
    public Int32 HidSelected = default!;

    public String HomeDirectory = default!;
    public String HomeDirectoryError = default!;

    private String AppVersion = default!;

    /// <summary>
    /// Parallel lists taken from the device search: position i of each describes the same device,
    /// so every list must hold at least as many entries as Usb_DevicePath, whose count drives the
    /// loops.
    /// </summary>
    private List<String> Usb_DevicePath = default!;
    private List<String> Usb_HwDate = default!;
    private List<String> Usb_ModelID = default!;
    private List<String> Usb_ModelWeight = default!;
    private List<String> Usb_SN = default!;
    private List<String> Usb_Ver = default!;

    /// <summary>
    /// Wrappers around the designer controls; AppLoad creates each around its control,
    /// ComboSetValue fills their texts and InvokeAppUserRedraw calls Redraw on them.
    /// </summary>
    private App_MenuStrip HidFound_ = default!;
    private App_MenuStrip ModeStrip_ = default!;
    private App_MenuStrip TimeStrip_ = default!;
    private App_MenuStrip LangStrip_ = default!;
    private App_Button SampleID_ = default!;
    private String IdMasked_Text = default!;
    private String MeasIdStringValidate = default!;
    private App_MenuStrip Calibre_ = default!;
    private App_Button Disp_Massa_ = default!;
    private App_Text Disp_Stab_ = default!;
    private App_Text Disp_Zero_ = default!;
    private App_Text Disp_CalActive_ = default!;
    private App_Text Disp_NeedCal_ = default!;
    private App_Text Disp_5_ = default!;
    private App_Text Disp_Temp_ = default!;
    private App_Button Key_OnTare_ = default!;
    private App_MenuStrip UnitStrip_ = default!;
    private App_MenuStrip SaveData_ = default!;

    /// <summary>
    /// Tears down the running instance. Registry values are written as DWORDs under the same names
    /// AppLoad reads, so size, position and language come back on the next start. The key is closed
    /// and nulled, so a second call finds nothing to write, and a call after the mutex is released
    /// returns at once because boolMutex is now false. The worker thread and Wp's thread are
    /// aborted last and their references cleared.
    /// </summary>
    public void AppClose( Object? sender )
      {
      // A second instance that lost the mutex race must not overwrite the first one's saved window
      // state.
      if ( !this.boolMutex ) return;
      
      if ( this.MUTEX != null ) { this.MUTEX.Close(); this.MUTEX.Dispose(); this.MUTEX = null; this.boolMutex = false; }
      
      if ( RegistryKeyBrameTia != null )
        {
        RegistryKeyBrameTia.SetValue( "Width" , this.Size.Width , RegistryValueKind.DWord );
        RegistryKeyBrameTia.SetValue( "Height" , this.Size.Height , RegistryValueKind.DWord );
        RegistryKeyBrameTia.SetValue( "WidthPoint" , this.Location.X , RegistryValueKind.DWord );
        RegistryKeyBrameTia.SetValue( "HeightPoint" , this.Location.Y , RegistryValueKind.DWord );
        // the value's name is spelled with a Cyrillic "а", as the registry of every installation keeps it
        RegistryKeyBrameTia.SetValue( "Lаnguage" , Language.Language , RegistryValueKind.DWord );
        
        RegistryKeyBrameTia.Close();
        RegistryKeyBrameTia.Dispose();
        RegistryKeyBrameTia = null;
        }
      
      // The threads are stopped after the registry write, so the saved size and position are the
      // form's values at this moment.
      if ( this.ThreadAppUser != null ) this.ThreadAppUser.Abort();
      if ( this.Wp.ThreadWPoll != null ) this.Wp.ThreadWPoll.Abort();
      
      this.ThreadAppUser = null;
      this.Wp.ThreadWPoll = null;
      }

    /// <summary>
    /// Creates a process counter for this process's name and stores the name only once that
    /// creation has returned. It runs on its own thread started by AppLoad, so the load does not
    /// wait for it.
    /// </summary>
    private void GetCurrProcessName()
      {
      String LocalProcessName = Process.GetCurrentProcess().ProcessName;
      using ( PerformanceCounter cc = new PerformanceCounter( "Process" , "Working Set - Private" , LocalProcessName ) ) this.CurrProcessName = LocalProcessName;
      }

    /// <summary>
    /// Builds the whole window state in a set order; later steps rely on earlier ones (Wp must
    /// exist before the first device is opened, and the wrappers must exist before ComboSetValue
    /// and DefaultRedraw use them). If another instance already holds the mutex, it shows a message
    /// and closes this form without loading anything further.
    /// </summary>
    public void AppLoad()
      {
      Thread W_ProcessNameTread = new Thread( this.GetCurrProcessName );
      W_ProcessNameTread.Start();

      // The build number is read as days after the first day of 2000 and the revision as
      // two-second steps after midnight; for example, revision 21600 adds 43200 s, which is 12
      // hours. Only the date part reaches the version text.
      Version? AppLoadGetVersion = Assembly.GetExecutingAssembly().GetName().Version;
      DateTime Date;
      DateTime Days = new DateTime( 2000 , 1 , 1 );
      Days = Days.AddDays( AppLoadGetVersion.Build );
      Date = Days.AddSeconds( AppLoadGetVersion.Revision * 2 );
      // The version text is built once here and reused by ComboSetValue and by the periodic memory
      // tooltip.
      this.AppVersion = AppLoadGetVersion.Major + "." + AppLoadGetVersion.Minor + " " + Date.ToShortDateString() + Environment.NewLine +
                        "OS - " + Environment.OSVersion.VersionString + ( Environment.Is64BitOperatingSystem ? "x64" : "x32" ) + Environment.NewLine +
                        "Cpu " + Environment.ProcessorCount + " Clr " + Environment.Version.ToString() + Environment.NewLine +
                        "Operator " + Environment.UserName + @"\" + Environment.MachineName;

      // The out argument becomes true only if this call created the mutex, which marks the first
      // running instance.
      this.MUTEX = new Mutex( false , @"Global\RegistryKeyBrameTia" , out this.boolMutex );
      // Read before the instance check, so the message below already uses the stored language; a
      // missing value keeps the current language as the default.
      if ( this.RegistryKeyBrameTia != null ) this.Language.Language = ( Int32 ) this.RegistryKeyBrameTia.GetValue( "Lаnguage" , this.Language.Language );
      if ( !this.boolMutex )
        {
        // Counts ten one-second sleeps and then sends Enter to the active window, which closes the
        // OK box after about 10 s if nobody has done so.
        static void MessageBoxTimer()
          {
          for ( Int32 fl = 10; fl > 0; fl-- ) Thread.Sleep( 1000 );
          SendKeys.SendWait( @"{ENTER}" );
          }
        Thread Mes = new Thread( MessageBoxTimer ); Mes.Start();
        MessageBox.Show( this.Language.AppAlwaysRun() , "BrameTia" , MessageBoxButtons.OK , MessageBoxIcon.Hand );
        // If the box was closed earlier, aborting the timer thread keeps a late Enter from
        // reaching another window.
        Mes.Abort();
        W_ProcessNameTread.Abort();
        this.Close();
        this.Dispose();
        return;
        }

      this.IdMaskedText_Load();

      // The search string is passed as it stands; the device lists below come from this search.
      HidsFound = new HidsSearch( @"PSE WeightA Controller" );
      // The out argument receives the error text that goes with the directory result; both are
      // kept in fields.
      this.HomeDirectory = MyUtil.ByteWord.SetHomeDirectory( out this.HomeDirectoryError );
      this.ExcelStatusLaunch = this.ExcelCanLaunch();

      // The form stays hidden during the logo screen and the device and menu setup, and is shown
      // again only near the end of the load.
      this.Hide();
      LogoScreen.LogoScreenShow();
      this.TopMost = false;

      // The lists are copied out before HidsFound is cleared, so the device data stays reachable
      // through these fields.
      this.Usb_DevicePath = HidsFound.DevicePath;
      this.Usb_HwDate = HidsFound.HwDate;
      this.Usb_ModelID = HidsFound.ModelID;
      this.Usb_ModelWeight = HidsFound.ModelWeight;
      this.Usb_SN = HidsFound.SN;
      this.Usb_Ver = HidsFound.Ver;
      HidsFound = null;

      // Without a saved key the form opens at 960 x 800, centred on the screen.
      if ( this.RegistryKeyBrameTia == null )
        {
        this.Size = new Size( 960 , 800 ); this.CenterToScreen();
        }
      else
        {
        // A missing value yields -1, which the clamp below raises to the minimum; for example,
        // width -1 becomes max(min(-1, 960), 480) = 480.
        Int32 w = ( Int32 ) this.RegistryKeyBrameTia.GetValue( "Width" , -1 );
        Int32 h = ( Int32 ) this.RegistryKeyBrameTia.GetValue( "Height" , -1 );
        Size s = new Size( w , h );
        // Size is held between 480 x 400 and 960 x 800; a stored width of 1200 becomes min(1200,
        // 960) = 960.
        s.Width = Math.Max( Math.Min( s.Width , 960 ) , 480 );
        s.Height = Math.Max( Math.Min( s.Height , 800 ) , 400 );
        w = ( Int32 ) this.RegistryKeyBrameTia.GetValue( "WidthPoint" , -1 );
        h = ( Int32 ) this.RegistryKeyBrameTia.GetValue( "HeightPoint" , -1 );
        Point p = new Point( w , h );
        // A missing or negative position falls back to 20 pixels from the left and top.
        p.X = w < 0 ? 20 : w;
        p.Y = h < 0 ? 20 : h;
        // A window that would extend past the virtual screen is shrunk and moved back; for
        // example, width 960 at X = 1000 on a 1920-wide screen gives 1960 > 1920, so width becomes
        // 700 and X becomes 20.
        if ( ( s.Width + p.X ) > SystemInformation.VirtualScreen.Width ) { s.Width = 700; p.X = 20; }
        if ( ( s.Height + p.Y ) > SystemInformation.VirtualScreen.Height ) { s.Height = 600; p.Y = 20; }
        this.Size = s;
        this.Location = p;
        }

      this.Text = this.Language.AppName();

      // In these calls the second index is 15 for a top-level entry and 0, 1, ... for the entries
      // under it.
      this.LangStrip_ = new App_MenuStrip( this.LangStrip );
      this.LangStrip_.Text = "Язык / Language";
      this.LangStrip_.Enable = true;
      this.LangStrip_.TextItems( 0 , 15 , "ПО / Software" );
      this.LangStrip_.StripEnabled( 0 , 15 , true );
      this.LangStrip_.TextItems( 0 , 0 , "Русский / Russian" );
      this.LangStrip_.StripEnabled( 0 , 0 , true );
      this.LangStrip_.TextItems( 0 , 1 , "Английский / English" );
      this.LangStrip_.StripEnabled( 0 , 1 , true );
      this.LangStrip_.TextItems( 1 , 15 , "Весы / Balance" );
      this.LangStrip_.StripEnabled( 1 , 15 , false );
      // The balance entries reuse the labels just set on the software entries by reading them
      // back; the balance top entry itself is disabled while its two children are enabled.
      this.LangStrip_.TextItems( 1 , 0 , this.LangStrip_.TextItems( 0 , 0 ) );
      this.LangStrip_.StripEnabled( 1 , 0 , true );
      this.LangStrip_.TextItems( 1 , 1 , this.LangStrip_.TextItems( 0 , 1 ) );
      this.LangStrip_.StripEnabled( 1 , 1 , true );

      // Wp may already exist; it is created only when null, and it must exist before the first
      // device is opened below.
      if ( this.Wp == null ) this.Wp = new Wpoll( null );

      this.HidFound_ = new App_MenuStrip( this.HidsStrip );
      this.HidFound_.Text = this.Language.DevsHandle0();
      // Clears all 16 entries before they are filled, so no stale text survives.
      for ( Int32 l = 0; l < 16; l++ ) this.HidFound_.TextItems( 0 , l , null );
      if ( this.Usb_DevicePath.Count >= 1 )
        {
        for ( Int32 i = 0; i < this.Usb_DevicePath.Count; i++ )
          {
          // At most 16 devices are listed, indices 0 to 15; further devices are ignored.
          if ( i > 15 ) break;
          String W = this.Usb_ModelID[ i ] + "-" + this.Usb_ModelWeight[ i ] + " / " + this.Usb_SN[ i ] + " / " + this.Usb_Ver[ i ];
          this.HidFound_.TextItems( i , 15 , W );
          this.HidFound_.ChekBox( i , 15 , false );
          this.HidFound_.StripEnabled( i , 15 , true );
          // Only the first device is opened, checked and used as the menu title, so HidSelected
          // starts at 0.
          if ( i == 0 )
            {
            this.HidSelected = 0;
            this.HidFound_.ChekBox( this.HidSelected , 15 , true );
            this.HidFound_.Text = W;
            this.Wp.FileHandleOpen( this.Usb_DevicePath[ this.HidSelected ] , this.Usb_HwDate[ this.HidSelected ] );
            }
          }
        }
      if ( this.Usb_DevicePath.Count >= 1 ) this.HidFound_.Enable = true;
      // With exactly one device its entry text is cleared again, and the menu title set above is
      // left to name it.
      if ( this.Usb_DevicePath.Count == 1 ) this.HidFound_.TextItems( 0 , 15 , null );

      this.SampleID_ = new App_Button( this.SampleID );
      this.SampleID_.Text = this.Language.ID_Weight();
      this.SampleID_.TipText = this.Language.ID_Weight();

      this.Calibre_ = new App_MenuStrip( this.CalibreStrip );
      this.ModeStrip_ = new App_MenuStrip( this.ModeStrip );
      this.TimeStrip_ = new App_MenuStrip( this.TimeStrip );
      this.Disp_Massa_ = new App_Button( this.Disp_Massa );
      // The mass button starts with the no-device text and enabled; the display fields start empty
      // and disabled.
      this.Disp_Massa_.Set( this.Language.DevsHandle0() , this.Language.Massa_Conn_Tool() , true );
      this.Disp_Zero_ = new App_Text( this.Disp_Zero ); this.Disp_Zero_.Set( "" , this.Language.Disp_Zero_Tip() , false );
      this.Disp_Stab_ = new App_Text( this.Disp_Stab ); this.Disp_Stab_.Set( ""  , this.Language.Disp_Stab_Tip() , false );
      this.Disp_NeedCal_ = new App_Text( this.Disp_NeedCal ); this.Disp_NeedCal_.Set( "" , null , false );
      this.Disp_CalActive_ = new App_Text( this.Disp_CalActive ); this.Disp_CalActive_.Set( "" , null , false );
      this.Disp_5_ = new App_Text( this.Disp_5 ); this.Disp_5_.Set( "" , null , false );
      this.Disp_Temp_ = new App_Text( this.Disp_Temp ); this.Disp_Temp_.Set( "" , this.Language.Disp_Temp_Tip() , false );
      this.Key_OnTare_ = new App_Button( this.Key_OnTare ); this.Key_OnTare_.Set( this.Language.Key_OnTare_NotConnect() , null , true );
      this.SaveData_ = new App_MenuStrip( this.SaveData );

      // All seven unit entries, 0 to 6, are enabled; whether the menu shows at all depends on
      // UnitStrip_.Enable, which ComboSetValue sets to false.
      this.UnitStrip_ = new App_MenuStrip( this.UnitStrip );
      this.UnitStrip_.StripEnabled( 1 , 15 , true );
      this.UnitStrip_.StripEnabled( 2 , 15 , true );
      this.UnitStrip_.StripEnabled( 3 , 15 , true );
      this.UnitStrip_.StripEnabled( 4 , 15 , true );
      this.UnitStrip_.StripEnabled( 5 , 15 , true );
      this.UnitStrip_.StripEnabled( 6 , 15 , true );
      for ( Int32 j = 0; j < 7; j++ ) this.UnitStrip_.StripEnabled( j , 15 , true );

      // The tooltip stays up for 10000 ms, appears after 200 ms and reappears after 333 ms when
      // moving between controls.
      this.Pict_Logo_Tip = new System.Windows.Forms.ToolTip { UseAnimation = true , UseFading = true , ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info , AutoPopDelay = 10000 , InitialDelay = 200 , ReshowDelay = 333 };

      // Run before the context menu is attached and before the texts are filled, so the first
      // Processing pass works on the freshly wrapped controls.
      this.DefaultRedraw();

      this.Key_OnTare.ContextMenuStrip = this.OnTareStrip;

      // Fills every language-dependent text once all wrappers exist.
      this.ComboSetValue();

      this.Show();

      // Started last, so the worker thread's first Invoke finds a shown form whose wrappers are
      // all set up.
      this.ThreadAppUser = new Thread( this.ThreadAppUserProc );
      this.ThreadAppUser.Start();
      }

    /// <summary>
    /// Sets each language-dependent text from the current Language, along with some enable flags.
    /// The device menu title is replaced only when no device was found, so a found device's name is
    /// kept.
    /// </summary>
    private void ComboSetValue()
      {
      this.Pict_Logo_Tip.SetToolTip( this.Pict_Logo , this.Language.Logo_Tip() + this.AppVersion + this.Language.Logo_Tip_Epilog() );

      // Exactly one language entry is checked: entry 0 when Language is 0, entry 1 for any other
      // value.
      this.LangStrip_.ChekBox( 0 , 0 , this.Language.Language == 0 );
      this.LangStrip_.ChekBox( 0 , 1 , this.Language.Language != 0 );

      // Disables the unit menu and its wrapper; InvokeAppUserRedraw copies UnitStrip_.Enable into
      // the menu's visibility, so the menu stays hidden until Enable is set true.
      this.UnitStrip.Enabled = this.UnitStrip_.Enable = false;
      this.UnitStrip_.Text = this.Language.Unit_Text();
      this.UnitStrip_.TextItems( 0 , 15 , this.Language.Unit_Engl( 0 ) + "  [ " + this.Language.Unit_Value( 0 ) + " ]" );
      this.UnitStrip_.TextItems( 1 , 15 , this.Language.Unit_Engl( 1 ) + " [ " + this.Language.Unit_Value( 1 ) + " ]" );
      this.UnitStrip_.TextItems( 2 , 15 , this.Language.Unit_Engl( 2 ) + "  [ " + this.Language.Unit_Value( 2 ) + " ]" );
      this.UnitStrip_.TextItems( 3 , 15 , this.Language.Unit_Engl( 3 ) + "  [ " + this.Language.Unit_Value( 3 ) + " ]" );
      this.UnitStrip_.TextItems( 4 , 15 , this.Language.Unit_Engl( 4 ) + "  [ " + this.Language.Unit_Value( 4 ) + " ]" );
      this.UnitStrip_.TextItems( 5 , 15 , this.Language.Unit_Engl( 5 ) + " [ " + this.Language.Unit_Value( 5 ) + " ]" );
      this.UnitStrip_.TextItems( 6 , 15 , this.Language.Unit_Engl( 6 ) + "  [ " + this.Language.Unit_Value( 6 ) + " ]" );

      // The time strip keeps only entry 0; entry 1 gets no text and is disabled.
      this.HidFound_.TipText = null;
      this.TimeStrip_.TextItems( 0 , 15 , this.Language.SettingTime() );
      this.TimeStrip_.TextItems( 1 , 15 , null ); this.TimeStrip_.StripEnabled( 1 , 15 , false );

      if ( Usb_DevicePath.Count == 0 ) this.HidFound_.Text = this.Language.DevsHandle0();

      this.Calibre_.Text = this.Language.Calibre_Text();
      this.Calibre_.TextItems( 0 , 15 , this.Language.Calibre_Ext() );
      this.Calibre_.TextItems( 1 , 15 , this.Language.Calibre_Int() );
      this.Calibre_.TextItems( 2 , 15 , this.Language.Calibre_Excel() );
      this.Calibre_.TextItems( 3 , 15 , this.Language.Calibre_Csv() );
      this.Calibre_.TextItems( 4 , 15 , this.Language.Calibre_Refreh() );

      this.OffStrip.Text = this.Language.Key_Off();
      this.ResetStrip.Text = this.Language.Key_Reset();
      this.ReloadStrip.Text = this.Language.Key_Reload();

      this.SaveData_.Text = this.Language.SaveMesasure_Text();
      this.SaveData_.TextItems( 0 , 15 , this.Language.SaveMesasure_Print() );
      this.SaveData_.TextItems( 1 , 15 , this.Language.Calibre_Excel() );
      this.SaveData_.TextItems( 2 , 15 , this.Language.Calibre_Csv() );
      this.SaveData_.TextItems( 3 , 15 , this.Language.Calibre_Refreh() );

      this.ModeStrip_.Text = this.Language.Mode_Text();
      this.ModeStrip_.TextItems( 0 , 15 , this.Language.Mode_ZeroAuto_Text() );
      this.ModeStrip_.TextItems( 1 , 15 , this.Language.Mode_Buzz_Text() );
      this.ModeStrip_.TextItems( 2 , 15 , this.Language.Mode_Light_Text() );
      this.ModeStrip_.TextItems( 2 , 0 , this.Language.Mode_Light_Auto() );
      this.ModeStrip_.TextItems( 2 , 1 , this.Language.Mode_Light_On() );
      this.ModeStrip_.TextItems( 2 , 2 , this.Language.Mode_Light_Off() );
      this.ModeStrip_.TextItems( 3 , 15 , this.Language.Mode_Range_Text() );
      this.ModeStrip_.TextItems( 3 , 0 , "1" );
      this.ModeStrip_.TextItems( 3 , 1 , "2" );
      this.ModeStrip_.TextItems( 4 , 15 , this.Language.Mode_Stability() );
      this.ModeStrip_.TextItems( 4 , 0 , "0.5" );
      this.ModeStrip_.TextItems( 4 , 1 , "1" );
      this.ModeStrip_.TextItems( 4 , 2 , "2" );
      this.ModeStrip_.TextItems( 4 , 3 , "4" );
      this.ModeStrip_.TextItems( 5 , 15 , this.Language.Mode_rapid() );
      this.ModeStrip_.TextItems( 5 , 0 , this.Language.Mode_rapid_0() );
      this.ModeStrip_.TextItems( 5 , 1 , this.Language.Mode_rapid_1() );
      this.ModeStrip_.TextItems( 6 , 15 , this.Language.Mode_Range_Add() );
      this.ModeStrip_.TextItems( 7 , 15 , this.Language.Mode_Calib_Text() );
      this.ModeStrip_.TextItems( 8 , 15 , this.Language.Strip_Down_Text() );
      this.ModeStrip_.TextItems( 8 , 0 , this.Language.Strip_Down_Value( 0 ) );
      this.ModeStrip_.TextItems( 8 , 1 , this.Language.Strip_Down_Value( 1 ) );
      this.ModeStrip_.TextItems( 8 , 2 , this.Language.Strip_Down_Value( 2 ) );
      this.ModeStrip_.TextItems( 8 , 3 , this.Language.Strip_Down_Value( 3 ) );
      this.ModeStrip_.TextItems( 9 , 15 , this.Language.Strip_Stream_Text() );
      this.ModeStrip_.TextItems( 9 , 0 , this.Language.Strip_Stream_Permanet() );
      this.ModeStrip_.TextItems( 9 , 1 , this.Language.Strip_Stream_Print() );
      this.ModeStrip_.TextItems( 9 , 2 , this.Language.Strip_Stream_0() );
      this.ModeStrip_.TextItems( 10 , 15 , this.Language.Mode_Update() );
      // Enables entries 0 to 8 with every child index 0 to 15, plus the top of entry 10.
      for ( Int32 i = 0; i < 9; i++ ) for ( Int32 j = 0; j < 16; j++ ) this.ModeStrip_.StripEnabled( i , j , true );
      this.ModeStrip_.StripEnabled( 10 , 15 , true );
      
      this.SampleID_.Text = this.Language.ID_Weight();
      this.SampleID_.TipText = this.Language.ID_Weight();

      this.Disp_Massa_.TipText = this.Language.Massa_Conn_Tool();
      this.Disp_Zero_.TipText = this.Language.Disp_Zero_Tip();
      this.Disp_Temp_.TipText = this.Language.Disp_Temp_Tip();
      this.Disp_Stab_.TipText = this.Language.Disp_Stab_Tip();
      }

    /// <summary>
    /// Runs one Processing pass on the calling thread and then a direct redraw, so the window is
    /// drawn once before the worker thread starts.
    /// </summary>
    private void DefaultRedraw()
      {
      this.ProcessingCurrent();
      this.ProcessingIdent();
      this.ProcessingTime();
      this.ProcessingMode();
      
      this.pict_Column.Invalidate();
      this.InvokeAppUserRedraw();
      }

    /// <summary>
    /// Pushes every wrapper's current state to its control and must run on the UI thread, which
    /// ThreadAppUserProc ensures through Invoke.
    /// </summary>
    private void InvokeAppUserRedraw()
      {
      this.Disp_Massa_.Redraw();
      this.ModeStrip_.Redraw();
      this.TimeStrip_.Redraw();
      this.LangStrip_.Redraw();
      this.Calibre_.Redraw();
      this.Disp_Zero_.Redraw();
      this.Disp_Stab_.Redraw();
      this.Disp_NeedCal_.Redraw();
      this.Disp_CalActive_.Redraw();
      this.Disp_5_.Redraw();
      this.Disp_Temp_.Redraw();
      this.Key_OnTare_.Redraw();
      this.UnitStrip_.Redraw();
      this.HidFound_.Redraw();
      this.SaveData_.Redraw();
      this.SampleID_.Redraw();
      this.Id_Show();

      // Makes the unit menu's visibility follow the wrapper's Enable flag on every pass.
      this.UnitStrip.Visible = this.UnitStrip_.Enable;
      this.pict_Column.Invalidate();
      // Uses only every 128th pass; at roughly 200 ms a pass that is about 25 s. The name check
      // skips the read until GetCurrProcessName has stored the name.
      if ( ( ++this.TimeLoop % 128 == 0 ) && ( this.CurrProcessName != null ) )
        {
        // The private working set in bytes is divided by 1024 and then by 1000; 52428800 bytes
        // gives 51200 and then 51.2, shown as "51.2Mb".
        using ( PerformanceCounter pc = new PerformanceCounter( "Process" , "Working Set - Private" , this.CurrProcessName ) )
          this.Pict_Logo_Tip.SetToolTip( this.Pict_Logo , this.Language.Logo_Tip() + Environment.NewLine +
                                                          this.AppVersion + Environment.NewLine +
                                                          "Memory " + ( pc.RawValue / 1024 / 1000f ).ToString( "F1" ) + "Mb" +
                                                          this.Language.Logo_Tip_Epilog() );
        }
      }

    /// <summary>
    /// Invoke blocks until the redraw has run on the UI thread, so a worker pass never overlaps its
    /// own redraw.
    /// </summary>
    private void InvokeAppUserProc() => this.Invoke( new MethodInvoker( InvokeAppUserRedraw ) );
    /// <summary>
    /// Runs until aborted by AppClose. Each pass redraws on the UI thread, waits, checks the device
    /// and then runs the Processing steps, so their changes appear on the next pass's redraw.
    /// </summary>
    public void ThreadAppUserProc()
      {
      Int32 i = 0;
      while ( true )
        {
        this.InvokeAppUserProc();
        // The first pass and every 539th after it force a collection and wait for finalizers, then
        // sleep 170 ms instead of 200.
        if ( ( i % 539 ) == 0 ) { GC.Collect(); GC.WaitForPendingFinalizers(); Thread.Sleep( 170 ); }
        else Thread.Sleep( 200 );
        // When the device is not open, the tare button shows the reload text.
        if ( !this.Wp.FileHandleStatus() )
          this.Key_OnTare_.Set( this.Language.Key_Reload() , null , true );
        // A negative current value resets both config flags to CmdStatus.Not.
        if ( this.Wp.ch_GetCurrent < 0 ) this.Wp.ch_CfgFlag2 = Wp.ch_CfgFlag = Wpoll.CmdStatus.Not;
        this.ProcessingCurrent();
        this.ProcessingIdent();
        this.ProcessingTime();
        this.ProcessingMode();
        this.ChangeEndProcessing();
        i++;
        }
      }

    /// <summary>
    /// Set once in AppLoad from ExcelCanLaunch.
    /// </summary>
    public Boolean ExcelStatusLaunch = false;
    /// <summary>
    /// Null until the end of AppLoad and again after AppClose aborts it.
    /// </summary>
    public Thread? ThreadAppUser = null;
    }
  }
