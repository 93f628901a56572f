/*
 * Drives Form1 against a copy of stubs/kitchen made for each test in a unique temp folder, with
 * exPath pointed at it and handlers called directly by name. Packages are excluded by files named
 * _skip, which Markers lists. Run and WaitForScript press a script button and wait for its output
 * in the console box. AnswerDialog fills in the modal file dialogs from a timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PRSG;
using Xunit;

/// <summary>The PRSG jobs, driven on Form1 over a fresh copy of the stand-in kitchen.</summary>
public class PrsgFormTests : IDisposable
{
    readonly string kitchen = Path.Combine(Path.GetTempPath(), "prsg-kitchen-" + Guid.NewGuid().ToString("N"));
    readonly Form1 form = new Form1();

    public PrsgFormTests()
    {
        string stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/kitchen"));
        // cp -r needs a Unix-like host, and WaitForExit makes sure the copy is complete before the
        // form uses it.
        Process.Start("cp", "-r \"" + stub + "\" \"" + kitchen + "\"").WaitForExit();
        Ui.Set(form, "exPath", kitchen);
        // Gives the form a window handle without showing it; only StartListsTheBuilds calls Show.
        Ui.Call(form, "CreateHandle");
    }

    public void Dispose()
    {
        form.Dispose();
        Directory.Delete(kitchen, true);
    }

    T Part<T>(string name) { return Ui.Get<T>(form, name); }
    string Build { get { return Path.Combine(kitchen, "BUILDS", "21500"); } }
    /// <summary>
    /// Nodes.Find matches the node key, taken here to equal the last path part, and may find
    /// several nodes; FullPath, the texts joined by the default backslash, picks the one asked for.
    /// </summary>
    TreeNode Node(string path) { return Part<TreeView>("PackList").Nodes.Find(path.Split('\\').Last(), true).First(n => n.FullPath == path); }

    void Pick(string language)
    {
        // The build is added by hand instead of being listed from the executable's folder; a null
        // language leaves none picked.
        Part<ToolStripComboBox>("BuildSelect").Items.Add("21500");
        Part<ToolStripComboBox>("BuildSelect").SelectedIndex = 0;
        Part<ToolStripComboBox>("LangSelect").SelectedItem = language;
    }

    void DoubleClick(string path)
    {
        Part<TreeView>("PackList").SelectedNode = Node(path);
        Ui.Call(form, "PackList_DoubleClick", form, EventArgs.Empty);
    }

    string[] Markers()
    {
        return Directory.GetFiles(kitchen, "_skip", SearchOption.AllDirectories)
            .Select(f => f.Substring(kitchen.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }

    List<string> Run(string button)
    {
        // Message boxes from the click are collected instead of shown, and then any script the
        // click started is waited for.
        List<string> shown = Ui.Answer(() => Ui.Call(form, button + "_Click", form, EventArgs.Empty));
        WaitForScript();
        return shown;
    }

    void WaitForScript()
    {
        // Output lines that come after the exit are let in too.
        for (int i = 0, after = 0; i < 200 && after < 10; i++, after += Part<ToolStripButton>("toolStripButton3").Enabled ? 0 : 1)
        {
            // The loop makes up to 200 polls of 50 ms, about 10 s. after counts polls with the
            // stop button disabled and ends the wait at 10, so a form running no script returns in
            // about half a second.
            System.Threading.Thread.Sleep(50);
            Application.DoEvents();
        }
    }

    /// <summary>Answers the save or open dialog with the given file.</summary>
    void AnswerDialog(string dialogName, string file, string button)
    {
        FileDialog dialog = Part<FileDialog>(dialogName);
        // A Windows Forms timer ticks on the UI thread, so it still fires while the handler below
        // sits in the dialog's modal loop.
        Timer answer = new Timer { Interval = 100 };
        answer.Tick += delegate
        {
            ComboBox name = Ui.Get<ComboBox>(dialog, "fileNameComboBox");
            // Ticks before the dialog window is visible do nothing, and the timer keeps polling.
            if (name.FindForm() == null || !name.FindForm().Visible) return;
            answer.Stop();
            name.Text = file;
            Ui.Get<Button>(dialog, "openSaveButton").PerformClick();
        };
        answer.Start();
        Ui.Call(form, button + "_Click", form, EventArgs.Empty);
        answer.Dispose();
    }

    [Fact]
    public void StartListsTheBuilds()
    {
        // Form1 works on the folder of the running exe, which for tests is the test host's.
        string builds = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "BUILDS");
        // Links the kitchen's builds into the executable's folder; finally removes the link even
        // when the assert fails, so a later run can create it again.
        Process.Start("ln", "-s \"" + Path.Combine(kitchen, "BUILDS") + "\" \"" + builds + "\"").WaitForExit();
        try
        {
            form.Show();
            Ui.Pump();
            Assert.Equal(new object[] { "21500" }, Part<ToolStripComboBox>("BuildSelect").Items.Cast<object>());
        }
        finally { File.Delete(builds); }
    }

    [Fact]
    public void PickingABuildListsItsLanguages()
    {
        Pick(null);
        Assert.Equal(new[] { "0409", "0419" }, Part<ToolStripComboBox>("LangSelect").Items.Cast<string>().OrderBy(l => l));
    }

    [Fact]
    public void PickingALanguageSetsLzxAndFillsTheTreeWithIncludedAndExcludedPackages()
    {
        // Marking common/Games before the language is picked makes Games load as excluded.
        File.Create(Path.Combine(Build, "common", "Games", "_skip")).Close();
        Pick("0409");
        Assert.Equal("LZX", Part<ToolStripComboBox>("CompressionCB").Text);
        TreeView tree = Part<TreeView>("PackList");
        Assert.Equal(new[] { "SYS", "EXT" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal(new[] { "Browser", "Games", "Phone" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        Assert.Equal(new[] { "Maps", "Notes" }, Node("EXT\\Apps").Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        Assert.Equal(System.Drawing.Color.LightGreen, Node("SYS\\Phone").BackColor);
        Assert.Equal(0, Node("SYS\\Phone").ImageIndex);
        Assert.Equal(System.Drawing.Color.LightCoral, Node("SYS\\Games").BackColor);
        Assert.Equal(1, Node("SYS\\Games").ImageIndex);
    }

    [Fact]
    public void SelectingANodeMakesItCurrentAndNavigatesWithoutThrowing()
    {
        Pick("0409");
        Part<TreeView>("PackList").SelectedNode = Node("SYS\\Phone");
        Part<TreeView>("PackList").SelectedNode = Node("SYS\\Games");
        Assert.Same(Node("SYS\\Games"), Part<TreeNode>("Current"));
    }

    [Fact]
    public void DoubleClickExcludesAndIncludesAPackageEverywhere()
    {
        Pick("0409");
        DoubleClick("SYS\\Phone");
        // Excluding Phone writes a marker under every language folder, the DPI folder and common,
        // not only under the picked 0409.
        Assert.Equal(new[] { "BUILDS/21500/0409/Phone_0409/_skip", "BUILDS/21500/0419/Phone_0419/_skip",
            "BUILDS/21500/DPI/Phone_96/_skip",
            "BUILDS/21500/common/Phone/_skip" }, Markers());
        Assert.Equal(System.Drawing.Color.LightCoral, Node("SYS\\Phone").BackColor);
        DoubleClick("SYS\\Phone");
        Assert.Empty(Markers());
        DoubleClick("EXT\\Apps\\Maps");
        Assert.Equal(new[] { "EXT/Apps/Maps/_skip" }, Markers());
        DoubleClick("EXT\\Apps\\Maps");
        // Double-clicking the EXT\Apps group itself leaves no marker.
        DoubleClick("EXT\\Apps");
        Assert.Empty(Markers());
    }

    [Fact]
    public void ExclusionFileIsSavedAndOpenedAgain()
    {
        Pick("0409");
        DoubleClick("SYS\\Phone");
        DoubleClick("SYS\\Games");
        DoubleClick("EXT\\Apps\\Maps");
        string list = Path.Combine(kitchen, "list.txt");
        AnswerDialog("saveFileDialog1", list, "сохранитьToolStripButton");
        Assert.Equal(new[] { "Games", "Phone" }, File.ReadAllLines(list).OrderBy(l => l));

        foreach (string marker in Markers()) File.Delete(Path.Combine(kitchen, marker));
        // Every marker is removed and a name matching no package is appended, so the eight markers
        // afterwards come from the open alone.
        File.AppendAllText(list, "Unknown\n");
        AnswerDialog("openFileDialog1", list, "открытьToolStripButton");
        Assert.Equal(8, Markers().Length);
        // The list is let go once read, so it can be written again.
        File.WriteAllText(list, "Phone\n");
        // The tree is refreshed on opening, so Phone shows as excluded again.
        Assert.Equal(System.Drawing.Color.LightCoral, Node("SYS\\Phone").BackColor);
    }

    [Fact]
    public void MakeRomChecksItsInputsThenRunsBuildCmdWithItsOutputInTheBuildTab()
    {
        // The checks run in order: build, then language, then tools\build.cmd under the kitchen,
        // with each failure showing one error box.
        Assert.Equal(new[] { "Error!: Please, select build version" }, Run("toolStripButton1"));
        Pick(null);
        Assert.Equal(new[] { "Error!: Please, select language" }, Run("toolStripButton1"));
        Pick("0419");
        // Moving build.cmd out and back lets the last check fail once before the real run.
        File.Move(Path.Combine(kitchen, "tools", "build.cmd"), Path.Combine(kitchen, "build.cmd"));
        Assert.Equal(new[] { "Error!: tools\\build.cmd not found!" }, Run("toolStripButton1"));
        File.Move(Path.Combine(kitchen, "build.cmd"), Path.Combine(kitchen, "tools", "build.cmd"));

        // Called without Run so the running state can be read before the script ends.
        Ui.Call(form, "toolStripButton1_Click", form, EventArgs.Empty);
        Assert.False(Part<ToolStripButton>("toolStripButton1").Enabled);
        Assert.False(Part<ToolStripButton>("toolStripButton2").Enabled);
        Assert.False(Part<TreeView>("PackList").Enabled);
        Assert.True(Part<ToolStripButton>("toolStripButton3").Enabled);
        Assert.Equal(1, Part<TabControl>("tabControl1").SelectedIndex);
        WaitForScript();
        Assert.True(Part<ToolStripButton>("toolStripButton1").Enabled);
        Assert.True(Part<TreeView>("PackList").Enabled);
        string[] lines = Part<RichTextBox>("console").Text.Split('\n');
        // The first line must carry build 21500, the picked 0419 and the LZX set when the language
        // was picked; package lines come from both BUILDS and EXT.
        Assert.Equal("VERSION=21500 LOCALE=0419 COMPRESS=LZX", lines[0]);
        Assert.Contains("package: BUILDS/21500/0419/Phone_0419", lines);
        Assert.Contains("package: EXT/Apps/Notes", lines);
    }

    [Fact]
    public void PrepareRomRunsPrepareCmdWithOnlyTheKitchenPath()
    {
        Pick("0409");
        Run("toolStripButton2");
        // The path is joined with backslashes, and the output's final newline leaves an empty last
        // entry.
        Assert.Equal(new[] { "KITCHENPATH=" + kitchen + "\\BUILDS\\21500", "package: Browser", "package: Games", "package: Phone", "" },
            Part<RichTextBox>("console").Text.Split('\n'));
    }

    [Fact]
    public void StopKillsTheRunningScriptAndTheButtonsComeBack()
    {
        Pick("0409");
        Ui.Call(form, "toolStripButton1_Click", form, EventArgs.Empty);
        // The timing spans both the stop and the wait, and the wait alone may last 10 s, so the 4
        // s bound needs the stop to end the run.
        Stopwatch watch = Stopwatch.StartNew();
        Ui.Call(form, "toolStripButton3_Click", form, EventArgs.Empty);
        WaitForScript();
        Assert.True(watch.ElapsedMilliseconds < 4000);
        Assert.True(Part<ToolStripButton>("toolStripButton1").Enabled);
        Assert.True(Part<ToolStripButton>("toolStripButton2").Enabled);
    }
}
