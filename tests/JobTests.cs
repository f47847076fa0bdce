/*
 * Runs the schedule program end to end. Run writes a fresh scd folder and Schedule.ini beside the
 * assembly, then constructs b4p, which returns only after its message loop ends. Two WinForms
 * timers act inside that loop. One answers every open form that has a private msgbox_text field
 * and records that text. The other runs the test's script once against the b4p instance taken from
 * the thread's named data slot "b4p", then closes the main form. Exceptions from the script are
 * held and rethrown after the loop, so xUnit sees them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dbasic;
using Xunit;

// Each test runs the real program beside the test's b4p.exe, with the Schedule.ini and scd files it
// writes there, and acts on it from inside its message loop as a user would.
public class JobTests {
   /// <summary>
   /// The folder of the assembly that holds b4p, taken from its CodeBase URI as a local path.
   /// </summary>
   static readonly string dir = Path.GetDirectoryName(new Uri(typeof(b4p).Assembly.CodeBase).LocalPath);
   /// <summary>
   /// Maps DayOfWeek, where Sunday is 0, to 1 for Monday through 7 for Sunday: Monday gives
   /// (1+6)%7+1 = 1 and Sunday gives (0+6)%7+1 = 7. Column 3 of the grid shows the entry of that
   /// day.
   /// </summary>
   static readonly int today = ((int) DateTime.Now.DayOfWeek + 6) % 7 + 1;

   // A schedule file of the given rows: row i is "i,<tag>i,<tag>i.1,...,<tag>i.7".
   static string Scd(string tag, int rows) {
      // The first line is always "12,9", followed by nine fields per row; Scd("a", 1) gives
      // "12,9\n1,a1,a1.1,a1.2,a1.3,a1.4,a1.5,a1.6,a1.7".
      return "12,9\n" + string.Join("\n", Enumerable.Range(1, rows).Select(i => i + "," + tag + i + string.Concat(Enumerable.Range(1, 7).Select(d => "," + tag + i + "." + d))));
   }

   /// <summary>
   /// Keys are "__main_" plus the lower-case name, matching FixRuntimeControlName with the leading
   /// "_"; a missing key casts to null for a control type.
   /// </summary>
   static T C<T>(b4p p, string name) {
      return (T) p.htControls["__main_" + name];
   }

   /// <summary>
   /// Row 12, column 3 is the text box "txtscd123".
   /// </summary>
   static string Cell(b4p p, int row, int col) {
      return C<TextBox>(p, "txtscd" + row + col).Text;
   }

   /// <summary>
   /// PerformClick raises Click synchronously, so the button's sub has finished when this returns.
   /// </summary>
   static void Click(b4p p, string name, int times = 1) {
      for (int i = 0; i < times; i++) C<Button>(p, name).PerformClick();
   }

   /// <summary>
   /// Setting SelectedItem raises SelectedIndexChanged, which runs the combo's selectionchanged sub
   /// and loads that file.
   /// </summary>
   static void Pick(b4p p, string file) {
      C<ComboBox>(p, "comfile").SelectedItem = file;
   }

   // Writes Schedule.ini (none when ini is null) and the scd files given as name, content pairs,
   // runs the program, calls script inside its message loop, then closes it. Every message box is
   // answered with the button named answer; their texts are returned.
   static List<string> Run(string ini, string answer, Action<b4p> script, params string[] files) {
      // Recreated on each run so files from an earlier test never reach the file list.
      if (Directory.Exists(Path.Combine(dir, "scd"))) Directory.Delete(Path.Combine(dir, "scd"), true);
      Directory.CreateDirectory(Path.Combine(dir, "scd"));
      for (int i = 0; i < files.Length; i += 2) File.WriteAllText(Path.Combine(dir, "scd", files[i]), files[i + 1]);
      File.Delete(Path.Combine(dir, "Schedule.ini"));
      if (ini != null) File.WriteAllText(Path.Combine(dir, "Schedule.ini"), ini);
      List<string> boxes = new List<string>();
      Exception error = null;
      // ToList copies OpenForms because clicking a box's button closes it and changes the
      // collection; without a button whose text is answer, the first button is clicked.
      System.Windows.Forms.Timer boxTimer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
      boxTimer.Tick += delegate {
         foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) {
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (text == null) continue;
            boxes.Add((string) text.GetValue(f));
            Button[] buttons = f.Controls.OfType<Button>().ToArray();
            (buttons.FirstOrDefault(b => b.Text == answer) ?? buttons[0]).PerformClick();
         }
      };
      System.Windows.Forms.Timer scriptTimer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
      scriptTimer.Tick += delegate {
         // Disabled before script runs, so a script that pumps messages with DoEvents cannot start
         // itself again.
         scriptTimer.Enabled = false;
         b4p p = (b4p) Thread.GetData(Thread.GetNamedDataSlot("b4p"));
         try {
            script(p);
         } catch (Exception e) {
            error = e;
         }
         // Closing mainForm runs CloseProgram and ends the loop; it is skipped when the script
         // already closed the program.
         if (!p.mainForm.IsDisposed) p.mainForm.Close();
      };
      // The timers were created on this thread, so they tick inside the loop this call runs.
      new b4p(new string[0]);
      boxTimer.Dispose();
      scriptTimer.Dispose();
      if (error != null) throw new Exception("in the program's message loop", error);
      return boxes;
   }

   [Fact]
   public void StartShowsTheWindowAndLoadsTheFileOfScheduleIni() {
      Assert.Empty(Run("b.csv\n", "No", p => {
         Assert.Equal(Screen.PrimaryScreen.Bounds, p.mainForm.Bounds);
         Assert.True(p.mainForm.Visible);
         Menu.MenuItemCollection menu = p.mainForm.Menu.MenuItems;
         Assert.Equal(new[] { "课表", "↑" }, menu.Cast<MenuItem>().Select(m => m.Text));
         Assert.Equal(new[] { "新建", "退出", "-", "关于" }, menu[0].MenuItems.Cast<MenuItem>().Select(m => m.Text));
         Assert.Equal(new[] { "上一天", "下一天", "保存", "退出" }, new[] { "btnback", "btnnext", "btnsave", "btnexit" }.Select(b => C<Button>(p, b).Text));
         Assert.NotNull(C<Label>(p, "lblnow"));
         Assert.Equal(new[] { "a.csv", "b.csv" }, C<ComboBox>(p, "comfile").Items.Cast<string>().OrderBy(f => f));
         Assert.Equal("b.csv", C<ComboBox>(p, "comfile").SelectedItem);
         // Column 3 holds the entry for today, so row 12 of b.csv shows "b12.<today>".
         Assert.Equal(new[] { "12", "b12", "b12." + today }, new[] { Cell(p, 12, 1), Cell(p, 12, 2), Cell(p, 12, 3) });
      }, "a.csv", Scd("a", 12), "b.csv", Scd("b", 12)));
   }

   [Fact]
   public void StartWithoutAFileNamedInScheduleIniPicksNothing() {
      // No Schedule.ini, an empty one, and one naming a file that does not exist.
      foreach (string ini in new[] { null, "", "c.csv\n" }) {
         Assert.Empty(Run(ini, "No", p => {
            Assert.Equal(-1, C<ComboBox>(p, "comfile").SelectedIndex);
            Assert.Equal("", Cell(p, 1, 2));
         }, "a.csv", Scd("a", 12)));
      }
   }

   [Fact]
   public void PickingAFileLoadsItAndBlanksTheRowsItLacks() {
      Assert.Empty(Run("a.csv\n", "No", p => {
         Pick(p, "b.csv");
         Assert.Equal(new[] { "3", "b3", "b3." + today }, new[] { Cell(p, 3, 1), Cell(p, 3, 2), Cell(p, 3, 3) });
         // b.csv has only three rows, so row 4 is blanked instead of keeping a.csv's values.
         Assert.Equal(new[] { "", "", "" }, new[] { Cell(p, 4, 1), Cell(p, 4, 2), Cell(p, 4, 3) });
         Pick(p, "a.csv");
         Assert.Equal(new[] { "12", "a12", "a12." + today }, new[] { Cell(p, 12, 1), Cell(p, 12, 2), Cell(p, 12, 3) });
      }, "a.csv", Scd("a", 12), "b.csv", Scd("b", 3)));
   }

   [Fact]
   public void PreviousAndNextDayStepBetweenMondayAndSundayKeepingEdits() {
      Assert.Empty(Run("a.csv\n", "No", p => {
         // Seven steps back reach Monday from any day; one more step stays on Monday.
         Click(p, "btnback", 7);
         Assert.Equal("a1.1", Cell(p, 1, 3));
         Click(p, "btnback");
         Assert.Equal("a1.1", Cell(p, 1, 3));
         Click(p, "btnnext");
         Assert.Equal("a1.2", Cell(p, 1, 3));
         // The edit made on Tuesday must survive leaving the day and coming back.
         C<TextBox>(p, "txtscd13").Text = "edited";
         Click(p, "btnnext");
         Assert.Equal("a1.3", Cell(p, 1, 3));
         Click(p, "btnback");
         Assert.Equal("edited", Cell(p, 1, 3));
         Click(p, "btnnext", 6);
         Assert.Equal("a1.7", Cell(p, 1, 3));
         Click(p, "btnnext");
         Assert.Equal("a1.7", Cell(p, 1, 3));
      }, "a.csv", Scd("a", 12)));
   }

   [Fact]
   public void SaveWritesTheFileBackAndNamesItInScheduleIni() {
      Assert.Empty(Run("a.csv\n", "No", p => {
         Pick(p, "b.csv");
         Click(p, "btnback", 7);
         Click(p, "btnnext");
         C<TextBox>(p, "txtscd12").Text = "subject";
         C<TextBox>(p, "txtscd13").Text = "tuesday";
         Click(p, "btnsave");
      }, "a.csv", Scd("a", 12), "b.csv", Scd("b", 12)));
      string[] saved = File.ReadAllLines(Path.Combine(dir, "scd", "b.csv"));
      // The header line and twelve rows.
      Assert.Equal(13, saved.Length);
      Assert.Equal("12,9", saved[0]);
      // Field 2 is the subject and fields 3 to 9 are Monday to Sunday, so the Tuesday edit lands
      // in field 4.
      Assert.Equal("1,subject,b1.1,tuesday,b1.3,b1.4,b1.5,b1.6,b1.7", saved[1]);
      Assert.Equal(Scd("b", 12).Split('\n')[12], saved[12]);
      Assert.Equal("b.csv", File.ReadAllLines(Path.Combine(dir, "Schedule.ini"))[0]);

      // Save creates neither Schedule.ini nor a schedule file that is missing.
      Assert.Empty(Run(null, "No", p => {
         // Removed after start, so the file is still listed but is gone when saving.
         File.Delete(Path.Combine(dir, "scd", "b.csv"));
         Pick(p, "b.csv");
         Click(p, "btnsave");
      }, "a.csv", Scd("a", 12), "b.csv", Scd("b", 12)));
      Assert.False(File.Exists(Path.Combine(dir, "Schedule.ini")));
      Assert.False(File.Exists(Path.Combine(dir, "scd", "b.csv")));
   }

   [Fact]
   public void ClockShowsTheTimeAfterATick() {
      Assert.Empty(Run("a.csv\n", "No", p => {
         Label clock = C<Label>(p, "lblnow");
         clock.Text = "";
         DateTime start = DateTime.Now;
         // Pumps messages for up to five seconds until timer1's tick writes the clock; either
         // minute is accepted in case the minute turns during the wait.
         while (clock.Text == "" && DateTime.Now < start.AddSeconds(5)) {
            Application.DoEvents();
            Thread.Sleep(20);
         }
         Assert.Contains(clock.Text, new[] { start.ToString("HH:mm"), DateTime.Now.ToString("HH:mm") });
      }, "a.csv", Scd("a", 12)));
   }

   [Fact]
   public void ExitButtonAndQuitMenuCloseTheProgram() {
      foreach (string exit in new[] { "btnexit", "menuquit" }) {
         Assert.Empty(Run("a.csv\n", "No", p => {
            // Taken before the exit, so the timer can still be checked once the program has
            // closed.
            System.Windows.Forms.Timer clock = C<System.Windows.Forms.Timer>(p, "timer1");
            ((dynamic) p.htControls["__main_" + exit]).PerformClick();
            Assert.Empty(Application.OpenForms);
            Assert.False(clock.Enabled);
         }, "a.csv", Scd("a", 12)));
      }
   }

   [Fact]
   public void AboutShowsTheAboutBox() {
      List<string> boxes = Run("a.csv\n", "OK", p => C<MenuItem>(p, "menuabout").PerformClick(), "a.csv", Scd("a", 12));
      Assert.StartsWith("SchedulePPC1.0", Assert.Single(boxes));
   }

   [Fact]
   public void UpMovesTheGridUpByHalfTheUsableHeightAndDownMovesItBack() {
      Assert.Empty(Run("a.csv\n", "No", p => {
         MenuItem upDown = C<MenuItem>(p, "menuupdown");
         upDown.PerformClick();
         // The usable height is the screen height less 52, and the grid moves up by half of it.
         // With a height of 1080 this gives -(1028)/2 = -514, and integer division truncates.
         Assert.Equal(-(Screen.PrimaryScreen.Bounds.Height - 52) / 2, C<Panel>(p, "panelscd").Top);
         Assert.Equal("↓", upDown.Text);
         upDown.PerformClick();
         Assert.Equal(0, C<Panel>(p, "panelscd").Top);
         Assert.Equal("↑", upDown.Text);
      }, "a.csv", Scd("a", 12)));
   }

   [Fact]
   public void AnErrorInASubAsksWhetherToContinue() {
      // Answering "Yes" keeps the program running: timer1 stays enabled and only the main form
      // remains.
      List<string> boxes = Run("a.csv\n", "Yes", p => {
         Pick(p, "bad.csv");
         Assert.True(C<System.Windows.Forms.Timer>(p, "timer1").Enabled);
         Assert.Single(Application.OpenForms);
         // The failed load releases its file, so the next load works.
         Pick(p, "a.csv");
         Assert.Equal("1", Cell(p, 1, 1));
      }, "a.csv", Scd("a", 12), "bad.csv", "12,9\nx\n");
      Assert.Contains("sub _main_scd.", Assert.Single(boxes));

      // Answering "No" to the same single box ends the program.
      boxes = Run("a.csv\n", "No", p => {
         Pick(p, "bad.csv");
         Assert.Empty(Application.OpenForms);
      }, "a.csv", Scd("a", 12), "bad.csv", "12,9\nx\n");
      Assert.Single(boxes);
   }
}
