/*
 * Runs the build scripts for the build folders kept beside the executable, and lets the user mark
 * packages to leave out. Form1_Shown records that folder and lists the BUILDS subfolders. Picking
 * a build lists its language folders, and picking a language draws the package tree from the
 * build's common folder and from the EXT folder. A package counts as excluded when its folder
 * holds a _skip file, so the tree colours, the double-click toggle and the exclusion list load and
 * save all read or write those marker files. The two run buttons start tools\prepare.cmd or
 * tools\build.cmd with settings passed in environment variables, stream their output into the
 * console box and lock the controls until the process exits.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;


namespace PRSG
{
    public partial class Form1 : Form
    {
        ToolStrip toolStrip1;
        ToolStripLabel toolStripLabel1;
        ToolStripComboBox BuildSelect;
        ToolStripLabel toolStripLabel2;
        ToolStripComboBox LangSelect;
        ToolStripLabel toolStripLabel3;
        ToolStripComboBox CompressionCB;
        ToolStripButton toolStripButton1;
        
        /// <summary>
        /// Node last selected in PackList; PackList_AfterSelect sets it and PackList_DoubleClick
        /// reads it, and it stays null until a node is selected.
        /// </summary>
        TreeNode Current;
        /// <summary>
        /// Folder of the running executable with no trailing separator, set in Form1_Shown; every
        /// path the handlers use is built from it, so they rely on Shown having run first.
        /// </summary>
        string exPath;
        Process builder;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView PackList;
        /// <summary>
        /// Script process started by the latest run button; each run replaces it, and
        /// toolStripButton3 kills whichever one it holds.
        /// </summary>
        private System.Diagnostics.Process process1;
        private System.Windows.Forms.ToolStripButton открытьToolStripButton;
        private System.Windows.Forms.ToolStripButton сохранитьToolStripButton;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.RichTextBox console;
        private System.Windows.Forms.WebBrowser pabout;
        
        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Adds one child under parent for each subfolder of path, named after the folder's last
        /// path segment. A folder holding a _skip file is drawn as excluded (LightCoral, image 1)
        /// and any other as included (LightGreen, image 0); PackList_DoubleClick later reads these
        /// colours to decide which way to toggle.
        /// </summary>
        private void ScanPackages(TreeNode parent,string path)
        {
            TreeNode tn;
            for (int i = 0; i < Directory.GetDirectories(path).Length; i++)
            {
                tn = new TreeNode();
                string cPath = Directory.GetDirectories(path).GetValue(i).ToString();
                // Keeps the text after the last separator, so a folder ending in \common\Phone
                // gives a node named Phone.
                string temp = cPath.Substring(cPath.LastIndexOf(Path.DirectorySeparatorChar)+1);
                tn.Name = temp;
                tn.Text = temp;
                if (File.Exists(cPath + "\\_skip"))
                {
                    tn.BackColor = System.Drawing.Color.LightCoral;
                    tn.ImageIndex = 1;
                    tn.SelectedImageIndex = 1;
                }
                else
                {
                    tn.BackColor = System.Drawing.Color.LightGreen;
                    tn.ImageIndex = 0;
                    tn.SelectedImageIndex = 0;
                }
                parent.Nodes.Add(tn);
            }
        }
        /// <summary>
        /// Rebuilds the whole tree from disk: a SYS root over the packages in
        /// BUILDS\&lt;Version&gt;\common, and an EXT root with one folder node per subfolder of
        /// EXT, each holding that subfolder's packages. Root and folder nodes get AliceBlue and
        /// image 2, and PackList_DoubleClick ignores nodes of that colour.
        /// </summary>
        private void InitBuild(string Version,string Lang)
        {
            PackList.Nodes.Clear();
            TreeNode SYS = new TreeNode("SYS");
            SYS.Name = "SYS";
            SYS.Text = "SYS";
            SYS.BackColor = System.Drawing.Color.AliceBlue;
            SYS.ImageIndex = 2;
            SYS.SelectedImageIndex = 2;
            PackList.Nodes.Add(SYS);
            TreeNode EXT = new TreeNode("EXT");
            EXT.Name = "EXT";
            EXT.Text = "EXT";
            EXT.BackColor = System.Drawing.Color.AliceBlue;
            EXT.ImageIndex = 2;
            EXT.SelectedImageIndex = 2;
            PackList.Nodes.Add(EXT);
            string TPath = exPath + "\\BUILDS\\" + Version + "\\";
            
            ScanPackages(SYS, TPath + "\\common");
            TreeNode tn;
            // EXT sits beside BUILDS rather than inside the chosen build, so its packages are the
            // same for every version.
            TPath = exPath + "\\EXT\\";
            for (int i = 0; i < Directory.GetDirectories(TPath).Length; i++)
            {
                tn = new TreeNode();
                string cPath = Directory.GetDirectories(TPath).GetValue(i).ToString();
                string temp = cPath.Substring(cPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                tn.Name = temp;
                tn.Text = temp;
                tn.BackColor = System.Drawing.Color.AliceBlue;
                tn.ImageIndex = 2;
                tn.SelectedImageIndex = 2;
                EXT.Nodes.Add(tn);
                ScanPackages(tn, cPath);
                tn.Expand();
            }
            EXT.Expand();
        }

        private void Form1_Shown(object sender, EventArgs e){
            // Strips the file name from the executable path, so C:\tools\prsg.exe gives C:\tools.
            exPath = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(Path.DirectorySeparatorChar));
            string TPath = exPath + "\\" + "BUILDS\\";
            string Sep = Path.DirectorySeparatorChar.ToString();
            // The process handlers reach the controls through SynchronizingObject; the check is off
            // all the same.
            Control.CheckForIllegalCrossThreadCalls = false;
            // Fills BuildSelect with the names of the subfolders of BUILDS; choosing one fires
            // BuildSelect_SelectedIndexChanged.
            for (int i = 0; i < Directory.GetDirectories(TPath).Length; i++)
            {
                string temp = Directory.GetDirectories(TPath).GetValue(i).ToString();
                BuildSelect.Items.Add(temp.Substring(temp.LastIndexOfAny(Sep.ToCharArray()) + 1));
            }
        }

        /// <summary>
        /// Toggles the exclusion of the selected package by creating or deleting its _skip file and
        /// recolouring the node; the node's current colour decides the direction. Root and folder
        /// nodes (AliceBlue) are left alone.
        /// </summary>
        private void PackList_DoubleClick(object sender, EventArgs e)
        {
            if (Current.BackColor == System.Drawing.Color.AliceBlue)
            {
                return;
            }
            string nPath = Current.FullPath;
            string more;
            // FullPath joins node texts with the tree's path separator, so a SYS package gives
            // SYS\Name and Substring(4) drops the SYS\ prefix.
            if (nPath.Substring(0, 3) == "SYS")
            {
                string packn = nPath.Substring(4);
                if (Current.BackColor == System.Drawing.Color.LightGreen)
                {
                    Current.BackColor = System.Drawing.Color.LightCoral;
                    Current.ImageIndex = 1;
                    Current.SelectedImageIndex = 1;
                    // File.Create returns an open stream; closing it at once leaves an empty
                    // marker file and releases the handle.
                    File.Create(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "common" + "\\" + packn + "\\_skip").Close();
                    // The same marker also goes into each DPI subfolder whose name starts with the
                    // package name followed by an underscore, compared without regard to case.
                    for (int i = 0; i < Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "DPI" + "\\").Length; i++)
                    {
                        more = Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "DPI" + "\\").GetValue(i).ToString();
                        // Guards the Substring below. The folder name starts after the last
                        // separator at index L and must hold packn.Length + 1 characters, so the
                        // full path needs a length of at least L + packn.Length + 2. With packn
                        // Phone and a folder ending in \Phone_192, the check passes and the
                        // comparison sees phone_.
                        if (more.Length >= more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + packn.Length + 2)
                        {
                            if (more.ToLower().Substring(more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + 1, packn.Length + 1) == packn.ToLower() + "_")
                            {
                                File.Create(more + "\\_skip").Close();
                            }
                        }
                    }
                    // Repeats the match in every language folder listed in LangSelect, not only in
                    // the selected one.
                    for (int i = 0; i < LangSelect.Items.Count; i++)
                    {
                        for (int j = 0; j < Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + LangSelect.Items[i].ToString() + "\\").Length; j++)
                        {
                            more = Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + LangSelect.Items[i].ToString() + "\\").GetValue(j).ToString();
                            if (more.Length >= more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + packn.Length + 2)
                            {
                                if (more.ToLower().Substring(more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + 1, packn.Length + 1) == packn.ToLower() + "_")
                                {
                                    File.Create(more + "\\_skip").Close();
                                }
                            }
                        }
                    }
                }
                else
                {
                    Current.BackColor = System.Drawing.Color.LightGreen;
                    Current.ImageIndex = 0;
                    Current.SelectedImageIndex = 0;
                    // Removal mirrors the creation above across common, DPI and every language
                    // folder; File.Delete does not throw when a marker is already absent.
                    File.Delete(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "common" + "\\" + packn + "\\_skip");
                    for (int i = 0; i < Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "DPI" + "\\").Length; i++)
                    {
                        more = Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "DPI" + "\\").GetValue(i).ToString();
                        if (more.Length >= more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + packn.Length + 2)
                        {
                            if (more.ToLower().Substring(more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + 1, packn.Length + 1) == packn.ToLower() + "_")
                            {
                                File.Delete(more + "\\_skip");
                            }
                        }
                    }
                    for (int i = 0; i < LangSelect.Items.Count; i++)
                    {
                        for (int j = 0; j < Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + LangSelect.Items[i].ToString() + "\\").Length; j++)
                        {
                            more = Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + LangSelect.Items[i].ToString() + "\\").GetValue(j).ToString();
                            if (more.Length >= more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + packn.Length + 2)
                            {
                                if (more.ToLower().Substring(more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + 1, packn.Length + 1) == packn.ToLower() + "_")
                                {
                                    File.Delete(more + "\\_skip");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // EXT packages keep their marker only in their own folder: EXT\Group\Name becomes
                // exPath\EXT\Group\Name\_skip, the same place InitBuild reads it from.
                nPath += "\\_skip";
                if(Current.BackColor == System.Drawing.Color.LightGreen){
                    Current.BackColor = System.Drawing.Color.LightCoral;
                    Current.ImageIndex = 1;
                    Current.SelectedImageIndex = 1;
                    File.Create(exPath + "\\" + nPath).Close();
                }else{
                   Current.BackColor = System.Drawing.Color.LightGreen;
                   Current.ImageIndex = 0;
                   Current.SelectedImageIndex = 0;
                   File.Delete(exPath + "\\" + nPath);
                }
            }
        }
        /// <summary>
        /// Remembers the node for the double-click toggle and shows info\&lt;node
        /// text&gt;\index.htm in the About browser, falling back to info\404.htm when that page is
        /// absent.
        /// </summary>
        private void PackList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Current = e.Node;
            string path = Application.ExecutablePath;
            path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));
            string html = path + "\\" + "info" + "\\" + Current.Text + "\\" + "index.htm";
            if (!File.Exists(html))
            {
                html = path + "\\" + "info" + "\\" + "404.htm";
            }
            pabout.Navigate(html);
        }

        /// <summary>
        /// Lists the chosen build's subfolders as languages, skipping common, xip and dpi in any
        /// letter case; clearing first drops the previous build's languages.
        /// </summary>
        private void BuildSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            string TPath = exPath + "\\" + "BUILDS\\";
            LangSelect.Items.Clear();
            TPath += BuildSelect.Text + "\\";
            string Sep = Path.DirectorySeparatorChar.ToString();
            for (int i = 0; i < Directory.GetDirectories(TPath).Length; i++)
            {
                string temp = Directory.GetDirectories(TPath).GetValue(i).ToString();
                if (temp.Substring(temp.LastIndexOfAny(Sep.ToCharArray()) + 1).ToLower() != "common"
                    &&
                    temp.Substring(temp.LastIndexOfAny(Sep.ToCharArray()) + 1).ToLower() != "xip"
                    &&
                    temp.Substring(temp.LastIndexOfAny(Sep.ToCharArray()) + 1).ToLower() != "dpi")
                {
                    LangSelect.Items.Add(temp.Substring(temp.LastIndexOfAny(Sep.ToCharArray()) + 1));
                }
            }
        }
        /// <summary>
        /// Each language change resets compression to the first item, LZX, and redraws the package
        /// tree for the chosen build.
        /// </summary>
        private void LangSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            CompressionCB.SelectedIndex = 0;
            InitBuild(BuildSelect.Text, LangSelect.Text);
        }
        /// <summary>
        /// Checks that a build, a language and a compression are chosen and that tools\build.cmd
        /// exists, then runs the script hidden with its output redirected. VERSION, LOCALE and
        /// COMPRESS carry the choices and are added on top of the inherited environment, which this
        /// button keeps, unlike the prepare button.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (BuildSelect.Text == "")
            {
                MessageBox.Show("Please, select build version", "Error!");
                return;
            }
            if (LangSelect.Text == "")
            {
                MessageBox.Show("Please, select language", "Error!");
                return;
            }
            if (CompressionCB.Text == "")
            {
                MessageBox.Show("Please, select compression", "Error!");
                return;
            }
            if (!File.Exists(exPath + "\\tools\\build.cmd"))
            {
                MessageBox.Show("tools\\build.cmd not found!", "Error!");
                return;
            }
            // Clearing before the start leaves only this run's output in the console.
            console.Clear();
            process1 = new System.Diagnostics.Process();
            process1.StartInfo.RedirectStandardOutput = true;
            process1.StartInfo.UseShellExecute = false;
            process1.StartInfo.CreateNoWindow = true;
            process1.EnableRaisingEvents = true;
            // Output and exit handlers run on this form's thread, in the order they come.
            process1.SynchronizingObject = this;
            process1.StartInfo.FileName = exPath + "\\tools\\build.cmd";
            process1.StartInfo.WorkingDirectory = exPath + Path.DirectorySeparatorChar;
            process1.StartInfo.EnvironmentVariables.Add("VERSION",BuildSelect.Text);
            process1.StartInfo.EnvironmentVariables.Add("LOCALE",LangSelect.Text);
            process1.StartInfo.EnvironmentVariables.Add("COMPRESS",CompressionCB.Text);
            process1.Exited += new EventHandler(process1_Exited);
            process1.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(process1_OutputDataReceived);
            process1.Start();
            // BeginOutputReadLine has to follow Start; from then on each output line arrives
            // through process1_OutputDataReceived.
            process1.BeginOutputReadLine();
            // Shows the Build tab with the console, then locks both run buttons and the tree and
            // enables the stop button until process1_Exited undoes this.
            tabControl1.SelectTab(1);
            toolStripButton2.Enabled = false;
            toolStripButton1.Enabled = false;
            toolStripButton3.Enabled = true;
            PackList.Enabled = false;
        }

        /// <summary>
        /// Writes the name of each common package of the chosen build whose folder holds a _skip
        /// file, one name per line. Only SYS packages go into the list; EXT markers are not
        /// written.
        /// </summary>
        private void сохранитьToolStripButton_Click(object sender, EventArgs e)
        {
            if (BuildSelect.Text == "")
            {
                return;
            }
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            System.IO.StreamWriter SW = System.IO.File.CreateText(saveFileDialog1.FileName);
            string[] test4 = Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "common" + "\\");
            for (int i = 0; i < test4.Length; i++)
            {
                if (File.Exists(test4.GetValue(i).ToString() + "\\_skip"))
                {
                    SW.WriteLine(test4.GetValue(i).ToString().Substring(test4.GetValue(i).ToString().LastIndexOf(Path.DirectorySeparatorChar) + 1));
                }
            }
            SW.Close();
        }

        /// <summary>
        /// Reads one package name per line and, for each name that exists under common, creates its
        /// _skip markers there and in the matching DPI and language folders, the same way the
        /// double-click toggle does. It only adds markers, so packages missing from the list keep
        /// their current state. The tree is then rebuilt from disk.
        /// </summary>
        private void открытьToolStripButton_Click(object sender, EventArgs e)
        {
            if (BuildSelect.Text == "")
            {
                return;
            }
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            System.IO.StreamReader SR = System.IO.File.OpenText(openFileDialog1.FileName);
            while (!SR.EndOfStream)
            {
                string str = SR.ReadLine();
                // Lines that name no common folder are skipped.
                if (Directory.Exists(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "common" + "\\" + str))
                {
                    File.Create(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "common" + "\\" + str + "\\_skip").Close();
                    string more;
                    for (int i = 0; i < Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "DPI" + "\\").Length; i++)
                    {
                        more = Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + "DPI" + "\\").GetValue(i).ToString();
                        if (more.Length >= more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + str.Length + 2)
                        {
                            if (more.ToLower().Substring(more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + 1, str.Length + 1) == str.ToLower() + "_")
                            {
                                File.Create(more + "\\_skip").Close();
                            }
                        }
                    }
                    for (int i = 0; i < LangSelect.Items.Count; i++)
                    {
                        for (int j = 0; j < Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + LangSelect.Items[i].ToString() + "\\").Length; j++)
                        {
                            more = Directory.GetDirectories(exPath + "\\" + "BUILDS\\" + BuildSelect.Text + "\\" + LangSelect.Items[i].ToString() + "\\").GetValue(j).ToString();
                            if (more.Length >= more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + str.Length+2)
                            {
                                if ( more.ToLower().Substring(more.ToLower().LastIndexOf(Path.DirectorySeparatorChar) + 1, str.Length + 1) == str.ToLower() + "_")
                                {
                                    File.Create(more + "\\_skip").Close();
                                }
                            }
                        }
                    }
                }
            }
            SR.Close();
            InitBuild(BuildSelect.Text, LangSelect.Text);
        }
        /// <summary>
        /// Runs tools\prepare.cmd with KITCHENPATH set to the chosen build's folder, and locks the
        /// controls the same way the Make rom button does.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (BuildSelect.Text == "")
            {
                return;
            }
            console.Clear();
            process1 = new System.Diagnostics.Process();
            process1.StartInfo.RedirectStandardOutput = true;
            process1.StartInfo.UseShellExecute = false;
            process1.StartInfo.CreateNoWindow = true;
            process1.EnableRaisingEvents = true;
            process1.SynchronizingObject = this;
            // Clearing removes every inherited variable, so the script sees only KITCHENPATH.
            process1.StartInfo.EnvironmentVariables.Clear();
            process1.StartInfo.WorkingDirectory = exPath + Path.DirectorySeparatorChar;
            process1.StartInfo.FileName = exPath + "\\tools\\prepare.cmd";
            process1.StartInfo.EnvironmentVariables.Add("KITCHENPATH", exPath + "\\" + "BUILDS\\" + BuildSelect.Text);
            process1.Exited += new EventHandler(process1_Exited);
            process1.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(process1_OutputDataReceived);
            process1.Start();
            process1.BeginOutputReadLine();
            tabControl1.SelectTab(1);
            toolStripButton2.Enabled = false;
            toolStripButton1.Enabled = false;
            toolStripButton3.Enabled = true;
            PackList.Enabled = false;
        }
        /// <summary>
        /// Appends each non-empty line followed by a newline; Data is null once the output stream
        /// closes, and blank lines are dropped as well.
        /// </summary>
        void process1_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (!String.IsNullOrEmpty(e.Data))
            {
                console.AppendText(e.Data.ToString() + "\n");
            }
        }
        /// <summary>
        /// Restores the controls that were locked when the run started; SynchronizingObject brings
        /// this call onto the form's thread.
        /// </summary>
        void process1_Exited(object sender, EventArgs e)
        {
            toolStripButton2.Enabled = true;
            toolStripButton1.Enabled = true;
            toolStripButton3.Enabled = false;
            PackList.Enabled = true;
        }

        /// <summary>
        /// Ends the running script; the button is enabled only between a start and process1_Exited.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            process1.Kill();
        }
    }
}
