/*
 * A modal dialog that asks whether data comes from a file or is drawn freely, and which .dat file
 * to use. The caller first builds it with a type that decides whether the browse button opens a
 * save dialog or an open dialog. It may then call ReadDlgData to restore the last choice from a
 * temp file named after a command, and shows the dialog. After OK it reads SynergyType (0 for
 * file, 1 for drawing) and FileName, and can store them with SaveDlgData. The radio buttons set
 * whether the path box and browse button are enabled, and the path box's TextChanged handler keeps
 * _FileName in step with it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Assist
{
    public class DlgSynergyType : System.Windows.Forms.Form
    {
        public DlgSynergyType()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary> 
        /// 任何正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Stores the browse mode: 0 makes button_FileOp show a save dialog and any other value an
        /// open dialog; the parameterless constructor leaves it at 0.
        /// </summary>
        public DlgSynergyType(int type)
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            this._type = type;
        }
        private int _type = 0;
        /// <summary>
        /// Result code, 0 for the file source and 1 for drawing; only the SynergyType setter and
        /// buttonOK_Click change it, so toggling the radios alone does not.
        /// </summary>
        private int _SynergyType = 0;
        private string _FileName = null;

        #region Windows 窗体设计器生成的代码
        private System.Windows.Forms.RadioButton radioButton_InputFile;
        private System.Windows.Forms.RadioButton radioButton_OwnDraw;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBox_FileName;
        private System.Windows.Forms.Button button_FileOp;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSynergyType));
            this.radioButton_InputFile = new System.Windows.Forms.RadioButton();
            this.radioButton_OwnDraw = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBox_FileName = new System.Windows.Forms.TextBox();
            this.button_FileOp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioButton_InputFile
            // 
            this.radioButton_InputFile.AutoSize = true;
            this.radioButton_InputFile.Checked = true;
            this.radioButton_InputFile.Location = new System.Drawing.Point(25, 21);
            this.radioButton_InputFile.Name = "radioButton_InputFile";
            this.radioButton_InputFile.Size = new System.Drawing.Size(95, 16);
            this.radioButton_InputFile.TabIndex = 0;
            this.radioButton_InputFile.TabStop = true;
            this.radioButton_InputFile.Text = "文件原位数据";
            this.radioButton_InputFile.UseVisualStyleBackColor = true;
            this.radioButton_InputFile.CheckedChanged += new System.EventHandler(this.radioButton_InputFile_CheckedChanged);
            // 
            // radioButton_OwnDraw
            // 
            this.radioButton_OwnDraw.AutoSize = true;
            this.radioButton_OwnDraw.Location = new System.Drawing.Point(25, 56);
            this.radioButton_OwnDraw.Name = "radioButton_OwnDraw";
            this.radioButton_OwnDraw.Size = new System.Drawing.Size(83, 16);
            this.radioButton_OwnDraw.TabIndex = 0;
            this.radioButton_OwnDraw.Text = "自由绘制";
            this.radioButton_OwnDraw.UseVisualStyleBackColor = true;
            this.radioButton_OwnDraw.CheckedChanged += new System.EventHandler(this.radioButton_OwnDraw_CheckedChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(68, 89);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "确认";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(235, 89);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // textBox_FileName
            // 
            this.textBox_FileName.Location = new System.Drawing.Point(126, 20);
            this.textBox_FileName.Name = "textBox_FileName";
            this.textBox_FileName.Size = new System.Drawing.Size(184, 21);
            this.textBox_FileName.TabIndex = 2;
            this.textBox_FileName.Text = "D:\\input.dat";
            this.textBox_FileName.TextChanged += new System.EventHandler(this.textBox_FileName_TextChanged);
            // 
            // button_FileOp
            // 
            this.button_FileOp.Location = new System.Drawing.Point(316, 18);
            this.button_FileOp.Name = "button_FileOp";
            this.button_FileOp.Size = new System.Drawing.Size(32, 23);
            this.button_FileOp.TabIndex = 3;
            this.button_FileOp.Text = "...";
            this.button_FileOp.UseVisualStyleBackColor = true;
            this.button_FileOp.Click += new System.EventHandler(this.button_FileOp_Click);
            // 
            // DlgSynergyType
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(360, 128);
            this.Controls.Add(this.button_FileOp);
            this.Controls.Add(this.textBox_FileName);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.radioButton_OwnDraw);
            this.Controls.Add(this.radioButton_InputFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSynergyType";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "协供来源设置";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Setting 0 checks radioButton_InputFile and any other value checks radioButton_OwnDraw,
        /// so 5 is stored as 5 but shown as drawing. The CheckedChanged events that follow enable
        /// or disable the path controls.
        /// </summary>
        public int SynergyType
        {
            get { return this._SynergyType; }
            set
            {
                this._SynergyType = value;

                if (this._SynergyType == 0)
                {
                    this.radioButton_InputFile.Checked = true;
                }
                else
                {
                    this.radioButton_OwnDraw.Checked = true;
                }
            }
        }

        /// <summary>
        /// Writing the text box also fires textBox_FileName_TextChanged, which copies the box text
        /// back into _FileName.
        /// </summary>
        public string FileName
        {
            get { return this._FileName; }
            set
            {
                this._FileName = value;

                this.textBox_FileName.Text = this._FileName;
            }
        }

        #region 事件
        /// <summary>
        /// In file mode an empty path shows a message and returns before DialogResult is set, so
        /// the dialog stays open. Drawing mode skips the path check and leaves FileName unchanged.
        /// Setting DialogResult to OK closes the modal dialog.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.radioButton_InputFile.Checked)
            {
                 this._SynergyType = 0;
                 this.FileName = this.textBox_FileName.Text;
                if (string.IsNullOrEmpty(this.FileName))
                {
                    MessageBox.Show("请指定文件！");
                    this.textBox_FileName.Focus();
                    return;
                }
            }
            else
            {
                this._SynergyType = 1;               
            }
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Cancelling either file dialog leaves the path unchanged; setting the box text also
        /// updates _FileName through TextChanged.
        /// </summary>
        private void button_FileOp_Click(object sender, EventArgs e)
        {
            if (this._type == 0)
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();//生成保存文件对话框的实例  
                saveFileDialog1.Filter = "dat文件|*.dat";
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.FilterIndex = 1;

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.textBox_FileName.Text = saveFileDialog1.FileName;
                    this._FileName = this.textBox_FileName.Text;
                }
            }
            else
            {
                OpenFileDialog pOpenFileDialog = new OpenFileDialog();
                pOpenFileDialog.Filter = "dat文件|*.dat";
                pOpenFileDialog.RestoreDirectory = true;
                pOpenFileDialog.FilterIndex = 1;

                if (pOpenFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this.textBox_FileName.Text = pOpenFileDialog.FileName;
                    this._FileName = this.textBox_FileName.Text;
                }
            }
          
        }


        #endregion


        #region 数据交换
        /// <summary>
        /// Expects the layout SaveDlgData writes: line one is an integer for SynergyType and line
        /// two is the file name. A missing file keeps the current values. An empty file gives type
        /// 0, since Convert.ToInt32 maps null to 0, while non-numeric text throws FormatException.
        /// Example: lines "1" and "a.dat" check radioButton_OwnDraw and put a.dat in the path box.
        /// </summary>
        public void ReadDlgData(string cmdName)
        {
            string s = System.IO.Path.GetTempPath() + cmdName + ".tmp";
            if (false == System.IO.File.Exists(s))
            {
                return;
            }

            System.IO.FileStream fsRead = new System.IO.FileStream(s, System.IO.FileMode.Open);
            System.IO.StreamReader reader = new System.IO.StreamReader(fsRead);

            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            string tmpValue = reader.ReadLine();

            this.SynergyType = Convert.ToInt32(tmpValue);
            tmpValue = reader.ReadLine();
            this.FileName = tmpValue;
            reader.Close();
            fsRead.Close();
        }

        /// <summary>
        /// FileMode.Create overwrites any earlier file for the same cmdName. Lines are written in
        /// the order ReadDlgData reads them, and SynergyType holds the last OK or setter value
        /// rather than the current radio state.
        /// </summary>
        public void SaveDlgData(string cmdName)
        {
            System.IO.FileStream fsWrite = new System.IO.FileStream(System.IO.Path.GetTempPath() + cmdName + ".tmp", System.IO.FileMode.Create);
            System.IO.StreamWriter writer = new System.IO.StreamWriter(fsWrite);

            writer.WriteLine(SynergyType.ToString());
            writer.WriteLine(this.FileName);

            writer.Flush();
            writer.Close();
            fsWrite.Close();
        }
        #endregion

        #region 事件
        /// <summary>
        /// Keeps FileName current while the user types, so the getter matches the box even before
        /// OK.
        /// </summary>
        private void textBox_FileName_TextChanged(object sender, EventArgs e)
        {
            this._FileName = this.textBox_FileName.Text;
        }

        /// <summary>
        /// Both radio handlers decide from radioButton_InputFile alone; switching the selection
        /// raises CheckedChanged on both radios, and each sets the same enabled state.
        /// </summary>
        private void radioButton_OwnDraw_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButton_InputFile.Checked)
            {
                this.button_FileOp.Enabled = true;
                this.textBox_FileName.Enabled = true;
            }
            else
            {
                this.button_FileOp.Enabled = false;
                this.textBox_FileName.Enabled = false;
            }
        }

        private void radioButton_InputFile_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButton_InputFile.Checked)
            {
                this.button_FileOp.Enabled = true;
                this.textBox_FileName.Enabled = true;
            }
            else
            {
                this.button_FileOp.Enabled = false;
                this.textBox_FileName.Enabled = false;
            }
        }
        #endregion
    }
}
