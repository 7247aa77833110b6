/*
 * Starts the main window and the launcher and checks what appears on screen. A plain start should
 * show the edition title, the tune store and three child windows. The launcher and a file named on
 * the command line should each lead to a window with a given title. MainWindow.ShowsWindow runs a
 * program from a prepared folder with the given arguments and reports whether a window with the
 * given title shows.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

public class StartupTests
{
    [Fact]
    public void Main_window_starts_in_the_unregistered_edition_with_its_windows()
    {
        FrmMain form = MainWindow.Start();
        // Only the part before the first " - " is compared, because with a tune open the file name
        // follows it.
        Assert.Equal("galroVex PRI edition(datalogger)", form.Text.Split(new[] { " - " }, 2, System.StringSplitOptions.None)[0]);
        Assert.True(form.Enabled);
        Assert.NotNull(MainWindow.Get<EcuDataStore>("TuneManager"));
        Assert.Contains(form.MdiChildren, f => f is FrmGridChart);
        Assert.Contains(form.MdiChildren, f => f is FrmDataDisplay);
        Assert.Contains(form.MdiChildren, f => f is frmDataGrid);
    }

    [Fact]
    public void Launcher_starts_the_program_beside_it_which_reopens_the_last_file()
    {
        // With "open last file" set the program reopens it, and its window shows that file's name.
        string bin = MainWindow.TuneFile();
        string folder = MainWindow.ProgramFolder("bool_9=True", "string_0=" + bin + "||||");
        Assert.True(MainWindow.ShowsWindow(folder, "ConsoleApplication1.exe", "", Path.GetFileName(bin)));
    }

    [Fact]
    public void Launcher_without_the_program_shows_the_run_error()
    {
        string folder = MainWindow.ProgramFolder();
        // With the main executable gone from the folder, the launcher has nothing to start.
        File.Delete(Path.Combine(folder, "galroVexBin.EXE"));
        Assert.True(MainWindow.ShowsWindow(folder, "ConsoleApplication1.exe", "", "Run Error"));
    }

    [Fact]
    public void A_bin_or_cal_named_on_the_command_line_opens()
    {
        string bin = MainWindow.TuneFile();
        Assert.True(MainWindow.ShowsWindow(MainWindow.ProgramFolder(), "galroVexBin.EXE", bin, Path.GetFileName(bin)));
        string cal = MainWindow.TuneFile(".cal");
        Assert.True(MainWindow.ShowsWindow(MainWindow.ProgramFolder(), "galroVexBin.EXE", cal, Path.GetFileName(cal)));
    }
}
