/*
 * xUnit tests of Assist's file, config-XML and string helpers and of the DlgSynergyType dialog.
 * File tests work in the system temp folder and name their files with a fresh GUID, so runs never
 * share a file. They read the written XML back through Root to check its shape. Dialog tests show
 * the dialog modally through FormsRunner.Run, whose steps run one by one while it is open. Find
 * and ClickOK reach its controls by name and press its accept button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Assist;
using Autodesk.Revit.DB;
using Xunit;

public class FileStringDialogTests
{
    /// <summary>
    /// The GUID in "N" format is 32 hex digits without hyphens. With an empty extension the name
    /// serves as a folder that is never created.
    /// </summary>
    static string TempName(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);

    /// <summary>
    /// Load throws when the file is missing or is not well-formed XML, so a broken config fails the
    /// test here.
    /// </summary>
    static XmlElement Root(FileInfo file)
    {
        var xml = new XmlDocument();
        xml.Load(file.FullName);
        return xml.DocumentElement;
    }

    [Fact]
    public void ReadFileAndWriteFile()
    {
        byte[] bytes = { 1, 2, 3, 250 };
        string file = TempName(".bin");
        Assert.True(FileUtil.WriteFile(bytes, file));
        Assert.Equal(bytes, FileUtil.ReadFile(file));
        // The parent folder does not exist, so FileUtil.WriteFile must give false instead of
        // throwing.
        Assert.False(FileUtil.WriteFile(bytes, Path.Combine(TempName(""), "missing.bin")));
    }

    [Fact]
    public void ConfigFilesAreCreatedAndTempDataWrittenAndRead()
    {
        // Deleting the file first makes GetTempDataFile create it anew. GetTempPath ends with a
        // separator, so plain concatenation gives a path inside the temp folder.
        File.Delete(Path.GetTempPath() + "tempdata.config");
        Assert.Equal("ROOT", Root(FileUtil.GetTempDataFile()).Name);

        string title = Guid.NewGuid().ToString("N");
        // The config file takes the document's title with ".config" in place of ".rvt". For
        // example, "abc.rvt" gives "abc.config".
        FileInfo config = FileUtil.GetProjConfigFile(new Document(title + ".rvt"));
        Assert.Equal(title + ".config", config.Name);
        Assert.Equal("ROOT", Root(config).Name);

        var names = new List<string> { "Width", "Height" };
        FileUtil.WriteTempData(config.FullName, "Door", names, new Dictionary<string, string> { { "Width", "900" } });
        Assert.Equal("900", FileUtil.GetDataFromTempFile(config.FullName, "Door", "Width"));
        // A name listed in names but missing from the values reads back as an empty string.
        Assert.Equal("", FileUtil.GetDataFromTempFile(config.FullName, "Door", "Height"));

        FileUtil.WriteTempData(config.FullName, "Door", names, new Dictionary<string, string> { { "Width", "1000" }, { "Height", "2100" } });
        Assert.Equal("1000", FileUtil.GetDataFromTempFile(config.FullName, "Door", "Width"));
        Assert.Equal("2100", FileUtil.GetDataFromTempFile(config.FullName, "Door", "Height"));
        // The second write updates the one "Door" element instead of adding another.
        Assert.Single(Root(config).ChildNodes.OfType<XmlElement>());
        Assert.Equal("", FileUtil.GetDataFromTempFile(config.FullName, "Window", "Width"));
        Assert.Equal("", FileUtil.GetDataFromTempFile(config.FullName, "Door", "Depth"));
    }

    [Fact]
    public void GlobleConfigHoldsTheGlobleDataKeysOnly()
    {
        string file = TempName(".config");
        FileUtil.CreateProjXmlFile(file);
        // One value per GlobleData key. ToDictionary would throw if GlobleData held a key twice.
        Dictionary<string, string> values = ConfigData.GlobleData.ToDictionary(key => key, key => "v-" + key);
        values.Add("Unknown", "x");
        FileUtil.WriteGlobleConfig(file, values);

        // Exactly GlobleData.Count attributes are written, so the extra "Unknown" key is dropped.
        Assert.Equal(ConfigData.GlobleData.Count, Root(new FileInfo(file)).SelectSingleNode("Data").Attributes.Count);
        foreach (string key in ConfigData.GlobleData)
        {
            Assert.Equal("v-" + key, FileUtil.GetDataFromConfigFile(file, "Data", key));
        }
        Assert.Equal("", FileUtil.GetDataFromConfigFile(file, "Data", "Unknown"));
    }

    [Fact]
    public void GetLettersOfChineseUsesTheChineseCodePage()
    {
        // Each Chinese character gives the lowercase initial of its reading. By default other
        // characters are dropped, so "a1门" gives "m".
        Assert.Equal("hykj", StringUtil.GetLettersOfChinese("鸿业科技"));
        Assert.Equal("xx", StringUtil.GetLettersOfChinese("学习"));
        Assert.Equal("m", StringUtil.GetLettersOfChinese("a1门"));
        // With true the other characters are kept and a letter among them is uppercased: "a1门"
        // gives "A1m".
        Assert.Equal("A1m", StringUtil.GetLettersOfChinese("a1门", true));
    }

    [Fact]
    public void IsNumbericForPositiveIntegersAndReals()
    {
        // isNumberic1 accepts positive integers only, and isNumberic2 positive reals; a sign or a
        // trailing letter fails both.
        Assert.True(StringUtil.isNumberic1("120"));
        Assert.False(StringUtil.isNumberic1("-3"));
        Assert.False(StringUtil.isNumberic1("12a"));
        Assert.True(StringUtil.isNumberic2("1.5"));
        Assert.False(StringUtil.isNumberic2("-1.5"));
        Assert.False(StringUtil.isNumberic2("1.5m"));
    }

    /// <summary>
    /// Controls[name] searches only the form's direct children and gives null when no control has
    /// that name. The cast then yields null, and the test fails at its first use of it.
    /// </summary>
    static T Find<T>(Form dialog, string name) where T : Control => (T)dialog.Controls[name];

    /// <summary>
    /// The accept button must be set and be a Button, or the cast fails.
    /// </summary>
    static void ClickOK(Form dialog) => ((Button)dialog.AcceptButton).PerformClick();

    [Fact]
    public void DialogOKWithAFileName()
    {
        var dialog = new DlgSynergyType { FileName = "/data/input.dat" };
        DialogResult result = DialogResult.None;
        // FormsRunner.Run gives the number of message boxes it closed. Zero means OK with a file
        // name raised no message.
        Assert.Equal(0, FormsRunner.Run(() => result = dialog.ShowDialog(), () => ClickOK(dialog)));
        Assert.Equal(DialogResult.OK, result);
        // With the default choice left alone the type is 0.
        Assert.Equal(0, dialog.SynergyType);
        Assert.Equal("/data/input.dat", dialog.FileName);
        Assert.Equal(16, dialog.Icon.Width);
    }

    [Fact]
    public void DialogOwnDrawingDisablesTheFileBox()
    {
        var dialog = new DlgSynergyType();
        DialogResult result = DialogResult.None;
        bool fileBoxEnabled = true, browseEnabled = true;
        FormsRunner.Run(() => result = dialog.ShowDialog(), () =>
        {
            // Checking the own-drawing option disables both the file box and the browse button.
            // Their states are read before OK closes the dialog.
            Find<RadioButton>(dialog, "radioButton_OwnDraw").Checked = true;
            fileBoxEnabled = Find<TextBox>(dialog, "textBox_FileName").Enabled;
            browseEnabled = Find<Button>(dialog, "button_FileOp").Enabled;
            ClickOK(dialog);
        });
        Assert.False(fileBoxEnabled);
        Assert.False(browseEnabled);
        Assert.Equal(DialogResult.OK, result);
        Assert.Equal(1, dialog.SynergyType);
    }

    [Fact]
    public void DialogWithoutAFileAsksForOneAndStaysOpen()
    {
        var dialog = new DlgSynergyType();
        DialogResult result = DialogResult.None;
        bool openAfterOK = false;
        // Run's steps: the first clears the file name and presses OK. The timer closes the message
        // box this raises. The next step finds the dialog still visible and closes it, which gives
        // Cancel.
        int boxes = FormsRunner.Run(() => result = dialog.ShowDialog(),
            () => { Find<TextBox>(dialog, "textBox_FileName").Text = ""; ClickOK(dialog); },
            () => { openAfterOK = dialog.Visible; dialog.Close(); });
        Assert.Equal(1, boxes);
        Assert.True(openAfterOK);
        Assert.Equal(DialogResult.Cancel, result);
    }

    [Fact]
    public void DialogDataIsSavedAndReadBack()
    {
        // A unique command key keeps data saved by other runs or tests from being read back.
        string command = "Assist.Tests." + Guid.NewGuid().ToString("N");
        new DlgSynergyType { SynergyType = 1, FileName = "/data/drawn.dat" }.SaveDlgData(command);
        var again = new DlgSynergyType();
        // A fresh instance reads the values that another instance saved under the same key.
        again.ReadDlgData(command);
        Assert.Equal(1, again.SynergyType);
        Assert.Equal("/data/drawn.dat", again.FileName);
    }
}
