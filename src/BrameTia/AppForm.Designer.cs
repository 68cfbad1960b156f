namespace BrameTia
{
    partial class AppForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LayoutContur = new System.Windows.Forms.TableLayoutPanel();
            this.LayoutControl = new System.Windows.Forms.TableLayoutPanel();
            this.LayoutCurrent = new System.Windows.Forms.TableLayoutPanel();
            this.pict_Column = new System.Windows.Forms.PictureBox();
            this.Pict_Logo = new System.Windows.Forms.PictureBox();
            this.Disp_Massa = new System.Windows.Forms.Button();
            this.Disp_Zero = new System.Windows.Forms.TextBox();
            this.Disp_Stab = new System.Windows.Forms.TextBox();
            this.Disp_NeedCal = new System.Windows.Forms.TextBox();
            this.Disp_CalActive = new System.Windows.Forms.TextBox();
            this.Disp_5 = new System.Windows.Forms.TextBox();
            this.Disp_Temp = new System.Windows.Forms.TextBox();
            this.Key_OnTare = new System.Windows.Forms.Button();
            this.IdMaskedText = new System.Windows.Forms.MaskedTextBox();
            this.IDvScroll = new System.Windows.Forms.VScrollBar();
            this.SampleID = new System.Windows.Forms.Button();
            this.Mode_CalibAuto = new System.Windows.Forms.Button();
            this.HidsStrip = new System.Windows.Forms.MenuStrip();
            this.ModeStrip = new System.Windows.Forms.MenuStrip();
            this.TimeStrip = new System.Windows.Forms.MenuStrip();
            this.LangStrip = new System.Windows.Forms.MenuStrip();
            this.CalibreStrip = new System.Windows.Forms.MenuStrip();
            this.SaveData = new System.Windows.Forms.MenuStrip();
            this.UnitStrip = new System.Windows.Forms.MenuStrip();
            this.OnTareStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.HidsStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_00 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_01 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_02 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_03 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_04 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_05 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_06 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_07 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_08 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_09 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_10 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_11 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_12 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_13 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_14 = new System.Windows.Forms.ToolStripMenuItem();
            this.HidsStripItem_15 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip0 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip2 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip20 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip21 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip22 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip3 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip30 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip31 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip4 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip40 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip41 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip42 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip43 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip5 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip50 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip51 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStripAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip6 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip7 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip70 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip71 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip72 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip73 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip74 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip75 = new System.Windows.Forms.ToolStripMenuItem();
            this.SerialSetting10 = new System.Windows.Forms.ToolStripMenuItem();
            this.SerialSetting100 = new System.Windows.Forms.ToolStripMenuItem();
            this.SerialSetting101 = new System.Windows.Forms.ToolStripMenuItem();
            this.SerialSetting102 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip15 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip8 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip80 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip81 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStrip82 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.TimeStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TimeStripMenuItem0 = new System.Windows.Forms.ToolStripMenuItem();
            this.LangStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LangStripMenuItem0 = new System.Windows.Forms.ToolStripMenuItem();
            this.LangStripMenuItem00 = new System.Windows.Forms.ToolStripMenuItem();
            this.LangStripMenuItem01 = new System.Windows.Forms.ToolStripMenuItem();
            this.LangStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.LangStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.LangStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.CalibreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CalibreStrip0 = new System.Windows.Forms.ToolStripMenuItem();
            this.CalibreStrip1 = new System.Windows.Forms.ToolStripMenuItem();
            this.CalibreStrip2 = new System.Windows.Forms.ToolStripMenuItem();
            this.CalibreStrip3 = new System.Windows.Forms.ToolStripMenuItem();
            this.CalibreStrip4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveCurrentValue = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveData0 = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveData1 = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveData2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStrip0 = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStrip1 = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStrip2 = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStrip3 = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStrip4 = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStrip5 = new System.Windows.Forms.ToolStripMenuItem();
            this.UnitStrip6 = new System.Windows.Forms.ToolStripMenuItem();
            this.OffStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ResetStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ReloadStrip = new System.Windows.Forms.ToolStripMenuItem();            this.LayoutContur.SuspendLayout();
            this.LayoutControl.SuspendLayout();
            this.LayoutCurrent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Column)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Pict_Logo)).BeginInit();
            this.OnTareStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // LayoutContur
            // 
            this.LayoutContur.ColumnCount = 2;
            this.LayoutContur.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.LayoutContur.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.LayoutContur.Controls.Add(this.LayoutControl, 0, 0);
            this.LayoutContur.Controls.Add(this.pict_Column, 0, 1);
            this.LayoutContur.Controls.Add(this.LayoutCurrent, 1, 1);
            this.LayoutContur.Controls.Add(this.Pict_Logo, 0, 2);
            this.LayoutContur.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LayoutContur.Name = "LayoutContur";
            this.LayoutContur.RowCount = 3;
            this.LayoutContur.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 104F));
            this.LayoutContur.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.LayoutContur.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 64F));
            this.LayoutContur.SetColumnSpan(this.LayoutControl, 2);
            this.LayoutContur.SetRowSpan(this.LayoutCurrent, 2);
            this.LayoutContur.TabIndex = 0;
            // 
            // LayoutControl
            // 
            this.LayoutControl.ColumnCount = 2;
            this.LayoutControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LayoutControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LayoutControl.Controls.Add(this.HidsStrip, 0, 0);
            this.LayoutControl.Controls.Add(this.ModeStrip, 0, 1);
            this.LayoutControl.Controls.Add(this.TimeStrip, 1, 1);
            this.LayoutControl.Controls.Add(this.LangStrip, 0, 2);
            this.LayoutControl.Controls.Add(this.CalibreStrip, 1, 2);
            this.LayoutControl.Controls.Add(this.SaveData, 0, 3);
            this.LayoutControl.Controls.Add(this.UnitStrip, 1, 3);
            this.LayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LayoutControl.Name = "LayoutControl";
            this.LayoutControl.RowCount = 4;
            this.LayoutControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.LayoutControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.LayoutControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.LayoutControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.LayoutControl.SetColumnSpan(this.HidsStrip, 2);
            this.LayoutControl.TabIndex = 0;
            // 
            // LayoutCurrent
            // 
            this.LayoutCurrent.ColumnCount = 6;
            this.LayoutCurrent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.LayoutCurrent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.LayoutCurrent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.LayoutCurrent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.LayoutCurrent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.LayoutCurrent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.7F));
            this.LayoutCurrent.Controls.Add(this.Disp_Massa, 0, 0);
            this.LayoutCurrent.Controls.Add(this.Disp_Zero, 0, 1);
            this.LayoutCurrent.Controls.Add(this.Disp_Stab, 1, 1);
            this.LayoutCurrent.Controls.Add(this.Disp_NeedCal, 2, 1);
            this.LayoutCurrent.Controls.Add(this.Disp_CalActive, 3, 1);
            this.LayoutCurrent.Controls.Add(this.Disp_5, 4, 1);
            this.LayoutCurrent.Controls.Add(this.Disp_Temp, 5, 1);
            this.LayoutCurrent.Controls.Add(this.Key_OnTare, 0, 2);
            this.LayoutCurrent.Controls.Add(this.IdMaskedText, 2, 2);
            this.LayoutCurrent.Controls.Add(this.IDvScroll, 4, 2);
            this.LayoutCurrent.Controls.Add(this.SampleID, 5, 2);
            this.LayoutCurrent.Controls.Add(this.Mode_CalibAuto, 0, 3);
            this.LayoutCurrent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LayoutCurrent.Name = "LayoutCurrent";
            this.LayoutCurrent.RowCount = 3;
            this.LayoutCurrent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.LayoutCurrent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.LayoutCurrent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 64F));
            this.LayoutCurrent.SetColumnSpan(this.Disp_Massa, 6);
            this.LayoutCurrent.SetColumnSpan(this.Key_OnTare, 2);
            this.LayoutCurrent.SetColumnSpan(this.IdMaskedText, 2);
            this.LayoutCurrent.TabIndex = 1;
            // 
            // pict_Column
            // 
            this.pict_Column.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pict_Column.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pict_Column.Name = "pict_Column";
            this.pict_Column.TabStop = false;
            this.pict_Column.Paint += new System.Windows.Forms.PaintEventHandler(this.pict_Column_Paint);
            // 
            // Pict_Logo
            // 
            this.Pict_Logo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pict_Logo.Name = "Pict_Logo";
            this.Pict_Logo.TabStop = false;
            this.Pict_Logo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Pict_Logo_MouseUp);
            // 
            // Disp_Massa
            // 
            this.Disp_Massa.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Disp_Massa.Font = new System.Drawing.Font("Microsoft Sans Serif", 32F, System.Drawing.FontStyle.Bold);
            this.Disp_Massa.Name = "Disp_Massa";
            this.Disp_Massa.TabIndex = 0;
            this.Disp_Massa.UseVisualStyleBackColor = true;
            this.Disp_Massa.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Disp_Massa_MouseClick);
            // 
            // Disp_Zero
            // 
            this.Disp_Zero.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Disp_Zero.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Disp_Zero.Name = "Disp_Zero";
            this.Disp_Zero.ReadOnly = true;
            this.Disp_Zero.TabStop = false;
            this.Disp_Zero.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Disp_Stab
            // 
            this.Disp_Stab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Disp_Stab.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Disp_Stab.Name = "Disp_Stab";
            this.Disp_Stab.ReadOnly = true;
            this.Disp_Stab.TabStop = false;
            this.Disp_Stab.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Disp_NeedCal
            // 
            this.Disp_NeedCal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Disp_NeedCal.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Disp_NeedCal.Name = "Disp_NeedCal";
            this.Disp_NeedCal.ReadOnly = true;
            this.Disp_NeedCal.TabStop = false;
            this.Disp_NeedCal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Disp_CalActive
            // 
            this.Disp_CalActive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Disp_CalActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Disp_CalActive.Name = "Disp_CalActive";
            this.Disp_CalActive.ReadOnly = true;
            this.Disp_CalActive.TabStop = false;
            this.Disp_CalActive.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Disp_5
            // 
            this.Disp_5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Disp_5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Disp_5.Name = "Disp_5";
            this.Disp_5.ReadOnly = true;
            this.Disp_5.TabStop = false;
            this.Disp_5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Disp_Temp
            // 
            this.Disp_Temp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Disp_Temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Disp_Temp.Name = "Disp_Temp";
            this.Disp_Temp.ReadOnly = true;
            this.Disp_Temp.TabStop = false;
            this.Disp_Temp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Key_OnTare
            // 
            this.Key_OnTare.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Key_OnTare.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.Key_OnTare.Name = "Key_OnTare";
            this.Key_OnTare.TabIndex = 1;
            this.Key_OnTare.UseVisualStyleBackColor = true;
            this.Key_OnTare.Click += new System.EventHandler(this.Key_OnTare_Click);
            this.Key_OnTare.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Key_OnTare_MouseUp);
            // 
            // IdMaskedText
            // 
            this.IdMaskedText.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.IdMaskedText.Font = new System.Drawing.Font("Courier New", 16F, System.Drawing.FontStyle.Bold);
            this.IdMaskedText.Name = "IdMaskedText";
            this.IdMaskedText.TabIndex = 2;
            this.IdMaskedText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // IDvScroll
            // 
            this.IDvScroll.Dock = System.Windows.Forms.DockStyle.Left;
            this.IDvScroll.Name = "IDvScroll";
            this.IDvScroll.TabIndex = 3;
            this.IDvScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.IDvScroll_Scroll);
            // 
            // SampleID
            // 
            this.SampleID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SampleID.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.SampleID.Name = "SampleID";
            this.SampleID.TabIndex = 4;
            this.SampleID.UseVisualStyleBackColor = true;
            this.SampleID.Click += new System.EventHandler(this.SampleID_Click);
            // 
            // Mode_CalibAuto
            // 
            this.Mode_CalibAuto.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Mode_CalibAuto.Name = "Mode_CalibAuto";
            this.Mode_CalibAuto.TabIndex = 5;
            this.Mode_CalibAuto.UseVisualStyleBackColor = true;
            this.Mode_CalibAuto.Visible = false;
            // 
            // OnTareStrip
            // 
            this.OnTareStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.OffStrip,
                this.toolStripSeparator1,
                this.ResetStrip,
                this.toolStripSeparator2,
                this.ReloadStrip});
            this.OnTareStrip.Name = "OnTareStrip";
            // 
            // OffStrip
            // 
            this.OffStrip.Name = "OffStrip";
            this.OffStrip.Click += new System.EventHandler(this.Key_Off_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // ResetStrip
            // 
            this.ResetStrip.Name = "ResetStrip";
            this.ResetStrip.Click += new System.EventHandler(this.ResetStrip_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // ReloadStrip
            // 
            this.ReloadStrip.Name = "ReloadStrip";
            this.ReloadStrip.Click += new System.EventHandler(this.ReloadStrip_Click);
            // 
            // HidsStrip
            // 
            this.HidsStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HidsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.HidsStripItem });
            this.HidsStrip.Name = "HidsStrip";
            this.HidsStrip.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HidsStripItem_MouseUp);
            // 
            // HidsStripItem
            // 
            this.HidsStripItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.HidsStripItem_00,
                this.HidsStripItem_01,
                this.HidsStripItem_02,
                this.HidsStripItem_03,
                this.HidsStripItem_04,
                this.HidsStripItem_05,
                this.HidsStripItem_06,
                this.HidsStripItem_07,
                this.HidsStripItem_08,
                this.HidsStripItem_09,
                this.HidsStripItem_10,
                this.HidsStripItem_11,
                this.HidsStripItem_12,
                this.HidsStripItem_13,
                this.HidsStripItem_14,
                this.HidsStripItem_15});
            this.HidsStripItem.Name = "HidsStripItem";
            this.HidsStripItem.Text = "Balances";
            // 
            // HidsStripItem_00
            // 
            this.HidsStripItem_00.Name = "HidsStripItem_00";
            this.HidsStripItem_00.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_01
            // 
            this.HidsStripItem_01.Name = "HidsStripItem_01";
            this.HidsStripItem_01.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_02
            // 
            this.HidsStripItem_02.Name = "HidsStripItem_02";
            this.HidsStripItem_02.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_03
            // 
            this.HidsStripItem_03.Name = "HidsStripItem_03";
            this.HidsStripItem_03.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_04
            // 
            this.HidsStripItem_04.Name = "HidsStripItem_04";
            this.HidsStripItem_04.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_05
            // 
            this.HidsStripItem_05.Name = "HidsStripItem_05";
            this.HidsStripItem_05.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_06
            // 
            this.HidsStripItem_06.Name = "HidsStripItem_06";
            this.HidsStripItem_06.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_07
            // 
            this.HidsStripItem_07.Name = "HidsStripItem_07";
            this.HidsStripItem_07.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_08
            // 
            this.HidsStripItem_08.Name = "HidsStripItem_08";
            this.HidsStripItem_08.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_09
            // 
            this.HidsStripItem_09.Name = "HidsStripItem_09";
            this.HidsStripItem_09.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_10
            // 
            this.HidsStripItem_10.Name = "HidsStripItem_10";
            this.HidsStripItem_10.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_11
            // 
            this.HidsStripItem_11.Name = "HidsStripItem_11";
            this.HidsStripItem_11.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_12
            // 
            this.HidsStripItem_12.Name = "HidsStripItem_12";
            this.HidsStripItem_12.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_13
            // 
            this.HidsStripItem_13.Name = "HidsStripItem_13";
            this.HidsStripItem_13.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_14
            // 
            this.HidsStripItem_14.Name = "HidsStripItem_14";
            this.HidsStripItem_14.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // HidsStripItem_15
            // 
            this.HidsStripItem_15.Name = "HidsStripItem_15";
            this.HidsStripItem_15.Click += new System.EventHandler(this.HidsStripItem_Click);
            // 
            // ModeStrip
            // 
            this.ModeStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ModeStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.ModeStripItem });
            this.ModeStrip.Name = "ModeStrip";
            // 
            // ModeStripItem
            // 
            this.ModeStripItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ModeStrip0,
                this.ModeStrip1,
                this.ModeStrip2,
                this.ModeStrip3,
                this.ModeStrip4,
                this.ModeStrip5,
                this.ModeStripAdd,
                this.ModeStrip6,
                this.ModeStrip7,
                this.SerialSetting10,
                this.ModeStrip15,
                this.ModeStrip8,
                this.toolStripMenuItem3});
            this.ModeStripItem.Name = "ModeStripItem";
            this.ModeStripItem.Text = "Settings";
            // 
            // ModeStrip0
            // 
            this.ModeStrip0.Name = "ModeStrip0";
            this.ModeStrip0.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip1
            // 
            this.ModeStrip1.Name = "ModeStrip1";
            this.ModeStrip1.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip2
            // 
            this.ModeStrip2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ModeStrip20,
                this.ModeStrip21,
                this.ModeStrip22});
            this.ModeStrip2.Name = "ModeStrip2";
            // 
            // ModeStrip20
            // 
            this.ModeStrip20.Name = "ModeStrip20";
            this.ModeStrip20.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip21
            // 
            this.ModeStrip21.Name = "ModeStrip21";
            this.ModeStrip21.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip22
            // 
            this.ModeStrip22.Name = "ModeStrip22";
            this.ModeStrip22.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip3
            // 
            this.ModeStrip3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ModeStrip30,
                this.ModeStrip31});
            this.ModeStrip3.Name = "ModeStrip3";
            // 
            // ModeStrip30
            // 
            this.ModeStrip30.Name = "ModeStrip30";
            this.ModeStrip30.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip31
            // 
            this.ModeStrip31.Name = "ModeStrip31";
            this.ModeStrip31.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip4
            // 
            this.ModeStrip4.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ModeStrip40,
                this.ModeStrip41,
                this.ModeStrip42,
                this.ModeStrip43});
            this.ModeStrip4.Name = "ModeStrip4";
            // 
            // ModeStrip40
            // 
            this.ModeStrip40.Name = "ModeStrip40";
            this.ModeStrip40.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip41
            // 
            this.ModeStrip41.Name = "ModeStrip41";
            this.ModeStrip41.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip42
            // 
            this.ModeStrip42.Name = "ModeStrip42";
            this.ModeStrip42.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip43
            // 
            this.ModeStrip43.Name = "ModeStrip43";
            this.ModeStrip43.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip5
            // 
            this.ModeStrip5.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ModeStrip50,
                this.ModeStrip51});
            this.ModeStrip5.Name = "ModeStrip5";
            // 
            // ModeStrip50
            // 
            this.ModeStrip50.Name = "ModeStrip50";
            this.ModeStrip50.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip51
            // 
            this.ModeStrip51.Name = "ModeStrip51";
            this.ModeStrip51.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStripAdd
            // 
            this.ModeStripAdd.Name = "ModeStripAdd";
            this.ModeStripAdd.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip6
            // 
            this.ModeStrip6.Name = "ModeStrip6";
            this.ModeStrip6.Click += new System.EventHandler(this.ModeStrip10_Click);
            // 
            // ModeStrip7
            // 
            this.ModeStrip7.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ModeStrip70,
                this.ModeStrip71,
                this.ModeStrip72,
                this.ModeStrip73,
                this.ModeStrip74,
                this.ModeStrip75});
            this.ModeStrip7.Name = "ModeStrip7";
            // 
            // ModeStrip70
            // 
            this.ModeStrip70.Name = "ModeStrip70";
            this.ModeStrip70.Click += new System.EventHandler(this.ModeStrip70_Click);
            // 
            // ModeStrip71
            // 
            this.ModeStrip71.Name = "ModeStrip71";
            this.ModeStrip71.Click += new System.EventHandler(this.ModeStrip70_Click);
            // 
            // ModeStrip72
            // 
            this.ModeStrip72.Name = "ModeStrip72";
            this.ModeStrip72.Click += new System.EventHandler(this.ModeStrip70_Click);
            // 
            // ModeStrip73
            // 
            this.ModeStrip73.Name = "ModeStrip73";
            this.ModeStrip73.Click += new System.EventHandler(this.ModeStrip70_Click);
            // 
            // ModeStrip74
            // 
            this.ModeStrip74.Name = "ModeStrip74";
            this.ModeStrip74.Click += new System.EventHandler(this.ModeStrip70_Click);
            // 
            // ModeStrip75
            // 
            this.ModeStrip75.Name = "ModeStrip75";
            this.ModeStrip75.Click += new System.EventHandler(this.ModeStrip70_Click);
            // 
            // SerialSetting10
            // 
            this.SerialSetting10.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.SerialSetting100,
                this.SerialSetting101,
                this.SerialSetting102});
            this.SerialSetting10.Name = "SerialSetting10";
            // 
            // SerialSetting100
            // 
            this.SerialSetting100.Name = "SerialSetting100";
            this.SerialSetting100.Click += new System.EventHandler(this.SerialSettingClik100);
            // 
            // SerialSetting101
            // 
            this.SerialSetting101.Name = "SerialSetting101";
            this.SerialSetting101.Click += new System.EventHandler(this.SerialSettingClik100);
            // 
            // SerialSetting102
            // 
            this.SerialSetting102.Name = "SerialSetting102";
            this.SerialSetting102.Click += new System.EventHandler(this.SerialSettingClik100);
            // 
            // ModeStrip15
            // 
            this.ModeStrip15.Name = "ModeStrip15";
            this.ModeStrip15.Click += new System.EventHandler(this.ModeStrip15_Click);
            // 
            // ModeStrip8
            // 
            this.ModeStrip8.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ModeStrip80,
                this.ModeStrip81,
                this.ModeStrip82});
            this.ModeStrip8.Name = "ModeStrip8";
            // 
            // ModeStrip80
            // 
            this.ModeStrip80.Name = "ModeStrip80";
            // 
            // ModeStrip81
            // 
            this.ModeStrip81.Name = "ModeStrip81";
            // 
            // ModeStrip82
            // 
            this.ModeStrip82.Name = "ModeStrip82";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            // 
            // TimeStrip
            // 
            this.TimeStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TimeStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.TimeStripMenuItem });
            this.TimeStrip.Name = "TimeStrip";
            // 
            // TimeStripMenuItem
            // 
            this.TimeStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.TimeStripMenuItem0});
            this.TimeStripMenuItem.Name = "TimeStripMenuItem";
            this.TimeStripMenuItem.Text = "Time";
            // 
            // TimeStripMenuItem0
            // 
            this.TimeStripMenuItem0.Name = "TimeStripMenuItem0";
            this.TimeStripMenuItem0.Click += new System.EventHandler(this.DateStripMenuItem0_Click);
            // 
            // LangStrip
            // 
            this.LangStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LangStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.LangStripItem });
            this.LangStrip.Name = "LangStrip";
            // 
            // LangStripItem
            // 
            this.LangStripItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.LangStripMenuItem0,
                this.LangStripMenuItem1});
            this.LangStripItem.Name = "LangStripItem";
            this.LangStripItem.Text = "Language";
            // 
            // LangStripMenuItem0
            // 
            this.LangStripMenuItem0.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.LangStripMenuItem00,
                this.LangStripMenuItem01});
            this.LangStripMenuItem0.Name = "LangStripMenuItem0";
            // 
            // LangStripMenuItem00
            // 
            this.LangStripMenuItem00.Name = "LangStripMenuItem00";
            this.LangStripMenuItem00.Click += new System.EventHandler(this.LangStripMenuItem_Click);
            // 
            // LangStripMenuItem01
            // 
            this.LangStripMenuItem01.Name = "LangStripMenuItem01";
            this.LangStripMenuItem01.Click += new System.EventHandler(this.LangStripMenuItem_Click);
            // 
            // LangStripMenuItem1
            // 
            this.LangStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.LangStripMenuItem10,
                this.LangStripMenuItem11});
            this.LangStripMenuItem1.Name = "LangStripMenuItem1";
            // 
            // LangStripMenuItem10
            // 
            this.LangStripMenuItem10.Name = "LangStripMenuItem10";
            this.LangStripMenuItem10.Click += new System.EventHandler(this.LangStripMenuItem_Click);
            // 
            // LangStripMenuItem11
            // 
            this.LangStripMenuItem11.Name = "LangStripMenuItem11";
            this.LangStripMenuItem11.Click += new System.EventHandler(this.LangStripMenuItem_Click);
            // 
            // CalibreStrip
            // 
            this.CalibreStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CalibreStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.CalibreToolStripMenuItem });
            this.CalibreStrip.Name = "CalibreStrip";
            // 
            // CalibreToolStripMenuItem
            // 
            this.CalibreToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.CalibreStrip0,
                this.CalibreStrip1,
                this.CalibreStrip2,
                this.CalibreStrip3,
                this.CalibreStrip4});
            this.CalibreToolStripMenuItem.Name = "CalibreToolStripMenuItem";
            this.CalibreToolStripMenuItem.Text = "Calibration";
            // 
            // CalibreStrip0
            // 
            this.CalibreStrip0.Name = "CalibreStrip0";
            this.CalibreStrip0.Click += new System.EventHandler(this.CalibreStrip0_Click);
            // 
            // CalibreStrip1
            // 
            this.CalibreStrip1.Name = "CalibreStrip1";
            this.CalibreStrip1.Click += new System.EventHandler(this.CalibreStrip1_Click);
            // 
            // CalibreStrip2
            // 
            this.CalibreStrip2.Name = "CalibreStrip2";
            this.CalibreStrip2.Click += new System.EventHandler(this.SaveCalibreExcel_Click);
            // 
            // CalibreStrip3
            // 
            this.CalibreStrip3.Name = "CalibreStrip3";
            this.CalibreStrip3.Click += new System.EventHandler(this.SaveCalibreCsv_Click);
            // 
            // CalibreStrip4
            // 
            this.CalibreStrip4.Name = "CalibreStrip4";
            this.CalibreStrip4.Click += new System.EventHandler(this.SaveCalibreRefresh_Click);
            // 
            // SaveData
            // 
            this.SaveData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SaveData.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripMenuItem1 });
            this.SaveData.Name = "SaveData";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.SaveCurrentValue,
                this.SaveData0,
                this.SaveData1,
                this.SaveData2,
                this.toolStripMenuItem2});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "Archive";
            // 
            // SaveCurrentValue
            // 
            this.SaveCurrentValue.Name = "SaveCurrentValue";
            this.SaveCurrentValue.Click += new System.EventHandler(this.SaveCurrentValue_Click);
            // 
            // SaveData0
            // 
            this.SaveData0.Name = "SaveData0";
            this.SaveData0.Click += new System.EventHandler(this.SaveDataExcel_Click);
            // 
            // SaveData1
            // 
            this.SaveData1.Name = "SaveData1";
            this.SaveData1.Click += new System.EventHandler(this.SaveDataCsv_Click);
            // 
            // SaveData2
            // 
            this.SaveData2.Name = "SaveData2";
            this.SaveData2.Click += new System.EventHandler(this.SaveDataRefresh_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            // 
            // UnitStrip
            // 
            this.UnitStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnitStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.UnitStripItem });
            this.UnitStrip.Name = "UnitStrip";
            // 
            // UnitStripItem
            // 
            this.UnitStripItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.UnitStrip0,
                this.UnitStrip1,
                this.UnitStrip2,
                this.UnitStrip3,
                this.UnitStrip4,
                this.UnitStrip5,
                this.UnitStrip6});
            this.UnitStripItem.Name = "UnitStripItem";
            this.UnitStripItem.Text = "Units";
            // 
            // UnitStrip0
            // 
            this.UnitStrip0.Name = "UnitStrip0";
            this.UnitStrip0.Click += new System.EventHandler(this.UnitStrip0_Click);
            // 
            // UnitStrip1
            // 
            this.UnitStrip1.Name = "UnitStrip1";
            this.UnitStrip1.Click += new System.EventHandler(this.UnitStrip0_Click);
            // 
            // UnitStrip2
            // 
            this.UnitStrip2.Name = "UnitStrip2";
            this.UnitStrip2.Click += new System.EventHandler(this.UnitStrip0_Click);
            // 
            // UnitStrip3
            // 
            this.UnitStrip3.Name = "UnitStrip3";
            this.UnitStrip3.Click += new System.EventHandler(this.UnitStrip0_Click);
            // 
            // UnitStrip4
            // 
            this.UnitStrip4.Name = "UnitStrip4";
            this.UnitStrip4.Click += new System.EventHandler(this.UnitStrip0_Click);
            // 
            // UnitStrip5
            // 
            this.UnitStrip5.Name = "UnitStrip5";
            this.UnitStrip5.Click += new System.EventHandler(this.UnitStrip0_Click);
            // 
            // UnitStrip6
            // 
            this.UnitStrip6.Name = "UnitStrip6";
            this.UnitStrip6.Click += new System.EventHandler(this.UnitStrip0_Click);            // 
            // AppForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(944, 761);
            this.Controls.Add(this.LayoutContur);
            this.MinimumSize = new System.Drawing.Size(480, 400);
            this.Name = "AppForm";
            this.Text = "BrameTia";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AppForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AppForm_FormClosed);
            this.Load += new System.EventHandler(this.AppForm_Load);
            this.LayoutContur.ResumeLayout(false);
            this.LayoutControl.ResumeLayout(false);
            this.LayoutControl.PerformLayout();
            this.LayoutCurrent.ResumeLayout(false);
            this.LayoutCurrent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Column)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Pict_Logo)).EndInit();
            this.OnTareStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
