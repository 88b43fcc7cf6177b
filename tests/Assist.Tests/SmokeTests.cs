using System.Windows.Forms;
using Assist;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void Gbk() => Assert.Equal("hykj", StringUtil.GetLettersOfChinese("鸿业科技"));

    [Fact]
    public void Dialog()
    {
        var dlg = new DlgSynergyType();
        Assert.NotNull(dlg.Icon);
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) => { t.Stop(); ((Button)dlg.AcceptButton).PerformClick(); };
        t.Start();
        Assert.Equal(DialogResult.OK, dlg.ShowDialog());
    }
}
