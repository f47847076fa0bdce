/*
 * Runs a small schedule viewer and editor on a Windows Forms screen. The constructor builds the
 * form, menus and timer, sets the grid sizes, then lays out twelve rows of three text boxes plus
 * side buttons and a file list before starting the message loop. A schedule is a CSV file in the
 * scd folder: its first line holds the row and column counts, and each later row holds a number, a
 * subject and seven day cells. The file is read into the var__main_scdvalue grid, and only the
 * cell for the day in var__main_weeknow is shown in the third text box column. Controls, handler
 * delegates and open files live in name-keyed tables, and every file sub uses the one stream key
 * "_main_c1", so each sub must close and remove it before another can open.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using Dbasic;
using Dbasic.EnhancedControls;
using Timer = System.Windows.Forms.Timer;

namespace Dbasic {
/// <summary>
/// Holds all program state in one instance, which the constructor builds; the static fields are
/// shared with code that reads them without an instance.
/// </summary>
public class b4p {
   
      private static void Main(string[] args) {
         new b4p(args);
      } //Main
      /// <summary>
      /// Invariant culture-like formatting: every number-to-string and string-to-number step below
      /// passes this culture, so a layout width such as 36.6 round-trips with a dot whatever the
      /// device locale is.
      /// </summary>
      public static CultureInfo cul = new CultureInfo("en-US",false);
      /// <summary>
      /// mainForm is closed by the exit paths when set; shownForm is the form handed to
      /// Application.Run, and CloseProgram clears it.
      /// </summary>
      public CEnhancedForm mainForm;
      public CEnhancedForm shownForm;
      public Color transColor = Color.Violet;
      public SolidBrush foreBrush = new SolidBrush(Color.Violet);
      /// <summary>
      /// Handler table keyed by lowercase sub name, filled in initialize; the delegate type records
      /// how many string arguments each sub takes (del0 none, del2 two).
      /// </summary>
      public Hashtable htSubs = new Hashtable();
      /// <summary>
      /// Name-keyed table of every form, panel, list, timer, menu and runtime control; subs find
      /// text boxes again by rebuilding their names and looking them up here.
      /// </summary>
      public CHtControls htControls = new CHtControls();
      public EnhancedControls.CEnhancedObject CEnhancedObject;
      public ASCIIEncoding ae = new ASCIIEncoding();
      public string sender = "";
      /// <summary>
      /// Open readers and writers keyed by name; ShowError and CloseProgram close whatever is still
      /// in it.
      /// </summary>
      public Hashtable htStreams = new Hashtable();
		Random rnd = new Random();
      public CaseInsensitiveComparer caseNotCompare;
      public Comparer caseCompare;
      public CCompareNumbers numbersCompare;
      public bool quitFlag = false;
      /// <summary>
      /// Every sub returns a string, so these four delegate types cover subs with zero to three
      /// string arguments.
      /// </summary>
      public delegate string del0();
      public delegate string del1(string a);
      public delegate string del2(string a, string b);
      public delegate string del3(string a, string b, string c);
		private Other Other;
private object[] localVars;
/// <summary>
/// Layout divides and multiplies screen sizes by these factors; as initialised, all four equal 1.
/// </summary>
public static double scaleX = 1;
public static double scaleY = 1;
public static double fixX = 1;
public static double fixY = 1;
public string dateFormat;
public string timeFormat;
public string b4pdir;
public static bool autoScale = false;
public static string cPPC;
public Thread tdRunning;
public Exception lastError;
/// <summary>
/// The order here matters: initialize creates the form and its controls, _globals sets the grid
/// sizes that __main_app_start parses, and only then does __main_app_start lay out and fill the
/// screen.
/// </summary>
public b4p(string[] args) { //constructor
    try {
        	CEnhancedObject = new EnhancedControls.CEnhancedObject(this);
			Other = new Other(this);
dateFormat = "MM/dd/yyyy";
timeFormat = "HH:mm";
tdRunning = Thread.CurrentThread;

// The folder of the running assembly; Schedule.ini and the scd folder are looked up beside it.
b4pdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly( ).GetName().CodeBase);
// Starts as "true" and becomes "false" only when the path had a "file:" prefix and the platform is
// not Windows CE.
cPPC = "true";
// CodeBase comes back as a "file:\" path (a "file:/" path under Mono), and its "file:" prefix and
// a backslash after it are removed to get a plain folder.
if (b4pdir.StartsWith("file:")) {
	  b4pdir = b4pdir.Remove(0,5).TrimStart('\\');
	  if (Environment.OSVersion.Platform != PlatformID.WinCE) cPPC = "false";
	  }
// Publishes the platform flag, this instance and two settings in named slots on the current
// thread, for code that reads them by slot name.
Thread.SetData(Thread.GetNamedDataSlot("cPPC"),bool.Parse(cPPC));
Thread.SetData(Thread.GetNamedDataSlot("optimized"),true);
Thread.SetData(Thread.GetNamedDataSlot("b4p"),this);
Thread.SetData(Thread.GetNamedDataSlot("version"),6.9);
	// Kept only as a field; nothing shown reads it.
	var__main_args = args;
autoScale = true;
initialize();
_globals();
__main_app_start();
// Enters the message loop only if showing the schedule form set shownForm; otherwise the
// constructor returns and the program ends.
if (shownForm != null) Application.Run(shownForm);
    } catch (Exception e) {
        // Any exception during start-up ends in this one message box, and the program exits
        // afterwards without running the loop.
        MessageBox.Show("Error loading program.\n" + e.Message,"Basic4ppc",MessageBoxButtons.OK,MessageBoxIcon.Hand,MessageBoxDefaultButton.Button1);
    }
} //constructor
private string var__main_scdfile = "";
private string var__main_row = "";
private string var__main_col = "";
private string[] var__main_args;
private string[] var__main_words;
private CEnhancedForm __main_frmscd;
private CEnhancedPanel __main_panelscd;
private ArrayList __main_arraylist1;
private CEnhancedTimer __main_timer1;
private CEnhancedMenu __main_menscd;
private CEnhancedMenu __main_menunew;
private CEnhancedMenu __main_menuquit;
private CEnhancedMenu __main_menusplit;
private CEnhancedMenu __main_menuabout;
private CEnhancedMenu __main_menuupdown;
/// <summary>
/// Schedule grid sized 13 by 10, so rows 1 to 12 and columns 1 to 9 are addressed directly and
/// index 0 goes unused. Column 1 is the number, column 2 the subject, and columns 3 to 9 are Monday
/// to Sunday.
/// </summary>
private string[,] var__main_scdvalue;
/// <summary>
/// Day shown now, 1 for Monday to 7 for Sunday; its grid column is var__main_weeknow + 2, so
/// Wednesday (3) maps to column 5.
/// </summary>
private int var__main_weeknow;
/// <summary>
/// Controls that implement IEnhancedControl register the event themselves; any other object is
/// registered through CEnhancedObject under its name.
/// </summary>
private void AddRuntimeEvent(string name, string eventName, string subName) {
if (htControls[name] is IEnhancedControl) {
((IEnhancedControl) htControls[name]).AddRunTimeEvent(eventName, subName);
return;
}
CEnhancedObject.AddRunTimeEvent(htControls[name], name, eventName, subName);
}//_AddRuntimeEvent
/// <summary>
/// Treats "" and "0" as equal in either order, so an unset value matches zero; all other pairs
/// compare as plain strings.
/// </summary>
public bool CompareEqual(string lSide, string rSide) {
	if ( (lSide == "") && (rSide == "0")  || (lSide == "0") && (rSide == "") ) return true;
	return lSide == rSide;
}
public bool LCompareEqual(string lSide, string rSide) {
	if ( (lSide == "") && (rSide == "0") ) return true;
	return lSide == rSide;
}
/// <summary>
/// Mirror of LCompareEqual: ("0", "") is true and ("", "0") is false.
/// </summary>
public bool RCompareEqual(string lSide, string rSide) {
	if ( (lSide == "0") && (rSide == "") ) return true;
	return lSide == rSide;
}
/// <summary>
/// Returns true when the program is quitting, either already or because the user answered No, and
/// false when it should go on.
/// </summary>
public bool ShowError(Exception ex, string subName) {
Cursor.Current = Cursors.Default;
if (quitFlag) return true;
// Running timers are paused while the modal box is open, so their ticks cannot raise further error
// boxes. Only those that were on are remembered and turned back on.
ArrayList timersWereOn = new ArrayList();
foreach (DictionaryEntry pair in htControls) {
    object o = pair.Value;
      if ( o is Timer) {
          if ( ((Timer) o).Enabled ) {
             ((Timer) o).Enabled = false;
             timersWereOn.Add(o);
          }
          continue;
      }
    }//foreach
// Answering No sets quitFlag, so any later call returns true at once without showing another box.
if (MessageBox.Show("An error occurred on sub " + subName + ".\r\n\r\n" + ex.Message + "\r\n" + "Continue?","Basic4ppc",MessageBoxButtons.YesNo,
            MessageBoxIcon.Hand,MessageBoxDefaultButton.Button1) == DialogResult.No) {
	    quitFlag = true;
        if (mainForm != null) mainForm.Close();
		return true;
}
foreach(Timer tm in timersWereOn) {
	tm.Enabled = true;
}
return false; // don't quit on error
}//ShowError
/// <summary>
/// Shuts the program down. It sets quitFlag first, so errors raised while closing are not reported,
/// then closes open streams, closes every form except mainForm, stops timers and disposes each
/// object before emptying the tables.
/// </summary>
public void CloseProgram() { // close all open forms
quitFlag = true;
shownForm = null;
if (CEnhancedObject.htShemotAzamim != null) CEnhancedObject.htShemotAzamim.Clear();
foreach (DictionaryEntry pair2 in htStreams) {
    ((IStream) pair2.Value).Close();
}
htStreams.Clear();
// A timer is only disabled here, then disposed with every other IDisposable below.
foreach (DictionaryEntry pair in htControls) {
     object o = pair.Value;
      if (o is CEnhancedForm) {
          if (o!=mainForm)
           ((Form) o).Close();
      } else if ( o is Timer) {
                  ((Timer) o).Enabled = false;
            
      }
      // A Dispose that throws is ignored, so one bad control does not stop the rest from being
      // released.
      try {
        if (o!=null && o is IDisposable) ((IDisposable) o).Dispose();
      } catch { }

    }//foreach
htControls.Clear();
GC.Collect();
Cursor.Current = Cursors.Default;
}//_CloseProgram
 /// <summary>
 /// Registers the event subs by name, then builds the form, panel, list, timer and menus and adds
 /// each to htControls under the same name.
 /// </summary>
 private void initialize() {htSubs.Add("__main_menuupdown_click", new del0(__main_menuupdown_click));
htSubs.Add("__main_menuabout_click", new del0(__main_menuabout_click));
htSubs.Add("__main_menuquit_click", new del0(__main_menuquit_click));
htSubs.Add("__main_btnexit_click", new del0(__main_btnexit_click));
htSubs.Add("__main_timer1_tick", new del0(__main_timer1_tick));
htSubs.Add("__main_btnsave_click", new del0(__main_btnsave_click));
htSubs.Add("__main_comfile_selectionchanged", new del2(__main_comfile_selectionchanged));
htSubs.Add("__main_btnnext_click", new del0(__main_btnnext_click));
htSubs.Add("__main_btnback_click", new del0(__main_btnback_click));
htSubs.Add("__main_scd", new del1(__main_scd));
htSubs.Add("__main_app_start", new del0(__main_app_start));




// The form is created here but only shown in __main_app_start.
__main_frmscd = new CEnhancedForm(this);
__main_frmscd.name= "__main_frmscd";
__main_frmscd.Text = "SchedulePPC";
__main_frmscd.BackColor = Color.FromArgb(-2302756);
// Paints the form's graphics surface in its background colour over the full form size.
__main_frmscd.graphics.FillRectangle(new SolidBrush(__main_frmscd.BackColor) ,0,0,__main_frmscd.Width,__main_frmscd.Height);
__main_frmscd.AddEvents();
htControls.Add("__main_frmscd",__main_frmscd);
__main_panelscd = new CEnhancedPanel(this);
__main_panelscd.name= "__main_panelscd";
__main_panelscd.Left = 0;
__main_panelscd.Top = 0;
__main_panelscd.Width = 70;
__main_panelscd.Height = 50;
__main_panelscd.BackColor = Color.FromArgb(-2302756);
__main_panelscd.Enabled = true;
__main_panelscd.Visible = true;
__main_panelscd.AddEvents();
__main_frmscd.Controls.Add(__main_panelscd);
htControls.Add("__main_panelscd",__main_panelscd);
__main_arraylist1 = new ArrayList();
htControls.Add("__main_arraylist1",__main_arraylist1);
__main_timer1 = new CEnhancedTimer(this);
__main_timer1.name= "__main_timer1";
__main_timer1.Enabled = false;
// Ticks every 500 ms once __main_app_start enables it; each tick refreshes the clock label.
__main_timer1.Interval = 500;
__main_timer1.AddEvents();
htControls.Add("__main_timer1",__main_timer1);
// The top menu is attached to the form by name; the next four items attach to this menu, while the
// arrow item attaches straight to the form.
__main_menscd = new CEnhancedMenu(this);
__main_menscd.name = "__main_menscd";
__main_menscd.Text = "课表";
__main_menscd.Enabled = true;
__main_menscd.Checked = false;
__main_menscd.AddToObject("__main_frmscd");
__main_menscd.AddEvents();
htControls.Add("__main_menscd",__main_menscd);
__main_menunew = new CEnhancedMenu(this);
__main_menunew.name = "__main_menunew";
__main_menunew.Text = "新建";
__main_menunew.Enabled = true;
__main_menunew.Checked = false;
__main_menunew.AddToObject("__main_menscd");
__main_menunew.AddEvents();
htControls.Add("__main_menunew",__main_menunew);
__main_menuquit = new CEnhancedMenu(this);
__main_menuquit.name = "__main_menuquit";
__main_menuquit.Text = "退出";
__main_menuquit.Enabled = true;
__main_menuquit.Checked = false;
__main_menuquit.AddToObject("__main_menscd");
__main_menuquit.AddEvents();
htControls.Add("__main_menuquit",__main_menuquit);
__main_menusplit = new CEnhancedMenu(this);
__main_menusplit.name = "__main_menusplit";
__main_menusplit.Text = "-";
__main_menusplit.Enabled = true;
__main_menusplit.Checked = false;
__main_menusplit.AddToObject("__main_menscd");
__main_menusplit.AddEvents();
htControls.Add("__main_menusplit",__main_menusplit);
__main_menuabout = new CEnhancedMenu(this);
__main_menuabout.name = "__main_menuabout";
__main_menuabout.Text = "关于";
__main_menuabout.Enabled = true;
__main_menuabout.Checked = false;
__main_menuabout.AddToObject("__main_menscd");
__main_menuabout.AddEvents();
htControls.Add("__main_menuabout",__main_menuabout);
__main_menuupdown = new CEnhancedMenu(this);
__main_menuupdown.name = "__main_menuupdown";
__main_menuupdown.Text = "↑";
__main_menuupdown.Enabled = true;
__main_menuupdown.Checked = false;
__main_menuupdown.AddToObject("__main_frmscd");
__main_menuupdown.AddEvents();
htControls.Add("__main_menuupdown",__main_menuupdown);
}
/// <summary>
/// Sets the grid to 12 rows and 9 columns. Both counts are kept as strings and parsed with cul
/// wherever a loop needs them.
/// </summary>
private string _globals() {
		var__main_words = new string[0] { };
		var__main_scdvalue = new string[13,10];
		var__main_row = "12";
		var__main_col = "9";

return "";
} // _globals
/// <summary>
/// Shows the form and sizes the panel to the screen less a 52-pixel bar scaled by scaleY. It places
/// the clock, the buttons and the file list down the right edge and builds the text box grid, then
/// reads Schedule.ini and fills the list with the csv files in the scd folder.
/// </summary>
private string __main_app_start() {
string numberWidth = "";
string subjectWidth = "";
string todayWidth = "";
string buttonWidth = "";
string rowHeight = "";
string row = "";
string iniLine = "";
double rowCount = 0;
double rowIndex = 0;
double lastFile = 0;
double fileIndex = 0;
string result = "";

try{
__main_frmscd.show();
__main_panelscd.Width = (int)((Screen.PrimaryScreen.Bounds.Width / fixX)*fixX);
__main_panelscd.Height = (int)(((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY)*fixY);
// Column widths are scaled from a 240-pixel-wide base, and row height from a 348-pixel usable
// height. On a 480 by 640 screen with all factors 1: number 40, subject 200, day 100, button 110,
// and row height 23 × 588 / 348 ≈ 38.87.
numberWidth = (20 * (Screen.PrimaryScreen.Bounds.Width / fixX) / 240).ToString(cul);
subjectWidth = (100 * (Screen.PrimaryScreen.Bounds.Width / fixX) / 240).ToString(cul);
todayWidth = (50 * (Screen.PrimaryScreen.Bounds.Width / fixX) / 240).ToString(cul);
buttonWidth = (55 * (Screen.PrimaryScreen.Bounds.Width / fixX) / 240).ToString(cul);
rowHeight = (23 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348).ToString(cul);
CEnhancedLabel lblNow = new CEnhancedLabel(this);
// Runtime control names are "_" plus the lowercased result of Other.FixRuntimeControlName. The
// timer and the day subs rebuild the same key to find the control.
lblNow.name = "_" + Other.FixRuntimeControlName("LblNow","main").ToLower(cul);
lblNow.Left= (int) (0.96*((Screen.PrimaryScreen.Bounds.Width / fixX) - double.Parse(buttonWidth,cul)));
lblNow.Top= 0;
lblNow.Width= (int) (double.Parse(buttonWidth,cul));
lblNow.Height= 22;
lblNow.Text = "";
lblNow.BackColor = Color.FromArgb(-2830136);
lblNow.ForeColor = Color.Black;
__main_panelscd.Controls.Add(lblNow);
// Removes any earlier entry under the name before adding, so a second run of this sub replaces
// controls rather than clashing on the key.
htControls.Remove(lblNow.name);
htControls.Add(lblNow.name,lblNow);
lblNow.Font = new Font(lblNow.Font.Name,11,lblNow.Font.Style);
// Enabled only after the clock label is registered, because every tick looks the label up by name.
__main_timer1.Enabled = true;
CEnhancedButton btnBack = new CEnhancedButton(this);
btnBack.name = "_" + Other.FixRuntimeControlName("BtnBack","main").ToLower(cul);
// Buttons sit at 96% of the space left of one button width: (480 − 110) × 0.96 = 355.2, so Left is
// 355.
btnBack.Left= (int) (0.96*((Screen.PrimaryScreen.Bounds.Width / fixX) - double.Parse(buttonWidth,cul)));
btnBack.Top= (int) (50 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnBack.Width= (int) (double.Parse(buttonWidth,cul));
btnBack.Height= (int) (22 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnBack.Text = "上一天";
btnBack.BackColor = Color.FromArgb(-2830136);
btnBack.ForeColor = Color.Black;
__main_panelscd.Controls.Add(btnBack);
htControls.Remove(btnBack.name);
htControls.Add(btnBack.name,btnBack);
btnBack.AddEvents();
CEnhancedButton btnNext = new CEnhancedButton(this);
btnNext.name = "_" + Other.FixRuntimeControlName("BtnNext","main").ToLower(cul);
btnNext.Left= (int) (0.96*((Screen.PrimaryScreen.Bounds.Width / fixX) - double.Parse(buttonWidth,cul)));
btnNext.Top= (int) (100 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnNext.Width= (int) (double.Parse(buttonWidth,cul));
btnNext.Height= (int) (22 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnNext.Text = "下一天";
btnNext.BackColor = Color.FromArgb(-2830136);
btnNext.ForeColor = Color.Black;
__main_panelscd.Controls.Add(btnNext);
htControls.Remove(btnNext.name);
htControls.Add(btnNext.name,btnNext);
btnNext.AddEvents();
CEnhancedCombo comFile = new CEnhancedCombo(this);
comFile.name = "_" + Other.FixRuntimeControlName("ComFile","main").ToLower(cul);
// The file list is 12 pixels wider than a button and ends at the screen's right edge: Left 480 −
// 110 − 12 = 358, Width 122.
comFile.Left= (int)((Screen.PrimaryScreen.Bounds.Width / fixX) - double.Parse(buttonWidth,cul) - 12);
comFile.Top= (int) (150 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
comFile.Width= (int) (double.Parse(buttonWidth,cul) + 12);
comFile.Height= (int) (22 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
comFile.BackColor = Color.White;
comFile.ForeColor = Color.Black;
__main_panelscd.Controls.Add(comFile);
htControls.Remove(comFile.name);
htControls.Add(comFile.name,comFile);
comFile.AddEvents();
CEnhancedButton btnSave = new CEnhancedButton(this);
btnSave.name = "_" + Other.FixRuntimeControlName("BtnSave","main").ToLower(cul);
btnSave.Left= (int) (0.96*((Screen.PrimaryScreen.Bounds.Width / fixX) - double.Parse(buttonWidth,cul)));
btnSave.Top= (int) (200 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnSave.Width= (int) (double.Parse(buttonWidth,cul));
btnSave.Height= (int) (22 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnSave.Text = "保存";
btnSave.BackColor = Color.FromArgb(-2830136);
btnSave.ForeColor = Color.Black;
__main_panelscd.Controls.Add(btnSave);
htControls.Remove(btnSave.name);
htControls.Add(btnSave.name,btnSave);
btnSave.AddEvents();
CEnhancedButton btnExit = new CEnhancedButton(this);
btnExit.name = "_" + Other.FixRuntimeControlName("BtnExit","main").ToLower(cul);
btnExit.Left= (int) (0.96*((Screen.PrimaryScreen.Bounds.Width / fixX) - double.Parse(buttonWidth,cul)));
btnExit.Top= (int) (250 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnExit.Width= (int) (double.Parse(buttonWidth,cul));
btnExit.Height= (int) (22 * ((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY) / 348);
btnExit.Text = "退出";
btnExit.BackColor = Color.FromArgb(-2830136);
btnExit.ForeColor = Color.Black;
__main_panelscd.Controls.Add(btnExit);
htControls.Remove(btnExit.name);
htControls.Add(btnExit.name,btnExit);
btnExit.AddEvents();
// Builds rows 1 to 12. Each row gets three text boxes named TxtScd plus the row plus 1, 2 or 3, so
// row 12's day box is TxtScd123.
row = "1";
rowCount = double.Parse(var__main_row,cul);
rowIndex = double.Parse(row,cul);
while(rowIndex <= rowCount) {
	CEnhancedTextBox txtNumber = new CEnhancedTextBox(this);
	txtNumber.name = "_" + Other.FixRuntimeControlName("TxtScd"+ row +"1","main").ToLower(cul);
	txtNumber.Left= 0;
	// Row n starts at (n − 1) × rowHeight, so with rowHeight 38.87 row 3 sits at 77.
	txtNumber.Top= (int) (double.Parse(rowHeight,cul) * (double.Parse(row,cul) - 1));
	txtNumber.Width= (int) (double.Parse(numberWidth,cul));
	txtNumber.Height= (int) (double.Parse(rowHeight,cul));
	txtNumber.Text = "";
	txtNumber.BackColor = Color.White;
	txtNumber.ForeColor = Color.Black;
	__main_panelscd.Controls.Add(txtNumber);
	htControls.Remove(txtNumber.name);
	htControls.Add(txtNumber.name,txtNumber);
	txtNumber.AddEvents();
	txtNumber.Font = new Font(txtNumber.Font.Name,11,txtNumber.Font.Style);
	CEnhancedTextBox txtSubject = new CEnhancedTextBox(this);
	txtSubject.name = "_" + Other.FixRuntimeControlName("TxtScd"+ row +"2","main").ToLower(cul);
	txtSubject.Left= (int) (double.Parse(numberWidth,cul));
	txtSubject.Top= (int) (double.Parse(rowHeight,cul) * (double.Parse(row,cul) - 1));
	txtSubject.Width= (int) (double.Parse(subjectWidth,cul));
	txtSubject.Height= (int) (double.Parse(rowHeight,cul));
	txtSubject.Text = "";
	txtSubject.BackColor = Color.White;
	txtSubject.ForeColor = Color.Black;
	__main_panelscd.Controls.Add(txtSubject);
	htControls.Remove(txtSubject.name);
	htControls.Add(txtSubject.name,txtSubject);
	txtSubject.AddEvents();
	txtSubject.Font = new Font(txtSubject.Font.Name,11,txtSubject.Font.Style);
	CEnhancedTextBox txtToday = new CEnhancedTextBox(this);
	txtToday.name = "_" + Other.FixRuntimeControlName("TxtScd"+ row +"3","main").ToLower(cul);
	txtToday.Left= (int) (double.Parse(numberWidth,cul) + double.Parse(subjectWidth,cul));
	txtToday.Top= (int) (double.Parse(rowHeight,cul) * (double.Parse(row,cul) - 1));
	txtToday.Width= (int) (double.Parse(todayWidth,cul));
	txtToday.Height= (int) (double.Parse(rowHeight,cul));
	txtToday.Text = "";
	txtToday.BackColor = Color.White;
	txtToday.ForeColor = Color.Black;
	__main_panelscd.Controls.Add(txtToday);
	htControls.Remove(txtToday.name);
	htControls.Add(txtToday.name,txtToday);
	txtToday.AddEvents();
	txtToday.Font = new Font(txtToday.Font.Name,11,txtToday.Font.Style);
	// The double counter drives the loop, and row is rebuilt from it as a string because every
	// name and index below is made from that string.
	double nextRow = rowIndex = rowIndex + 1;
	row = nextRow.ToString(cul);
}
// The first line of Schedule.ini holds the name of the schedule file to open. If the file is
// missing, the name stays "".
if (File.Exists(Path.Combine(b4pdir, @"Schedule.ini"))) {
	htStreams.Add("_main_c1", new CStreamReader(Path.Combine(b4pdir, @"Schedule.ini"), Encoding.UTF8));
	iniLine = ((StreamReader) htStreams["_main_c1"]).ReadLine();
	var__main_scdfile = iniLine == null ? "@eof@" : iniLine;
	if (htStreams.Contains("_main_c1")) {
	   ((IStream) htStreams["_main_c1"]).Close();
	   htStreams.Remove("_main_c1");
	   GC.Collect();
	}
}
// Fills __main_arraylist1 with csv entries from the scd folder; only their file names go into the
// list.
Other.FileSearch("__main_arraylist1","scd","*.csv");
row = "0"; 
lastFile = __main_arraylist1.Count - 1; 
fileIndex = double.Parse(row,cul);
while(fileIndex <= lastFile) {
    comFile.Items.Add(Path.GetFileName(__main_arraylist1[int.Parse(row,cul)].ToString()));
    // Selects the entry whose name equals the saved one. With no saved name (""), only an entry
    // named "0" would match.
    if (LCompareEqual(var__main_scdfile, comFile.Items[int.Parse(row,cul)].ToString())) comFile.SelectedIndex = int.Parse(row,cul);
    double nextFile = fileIndex = fileIndex + 1;
    row = nextFile.ToString(cul);
}
result = "";
} catch (Exception sm){
ShowError(sm,"_main_app_start");
result = "";
}
return result;
} // end of  sub 'app_start'
/// <summary>
/// Loads the named schedule file from the scd folder into the grid, putting the number and subject
/// into text box columns 1 and 2. It then sets var__main_weeknow from today's date and shows that
/// day's column in text box column 3.
/// </summary>
private string __main_scd(string var__main_fn) {
string line = "";
string row = "";
string col = "";
string weekdayName = "";
double rowCount = 0;
double rowIndex = 0;
double colCount = 0;
double colIndex = 0;
double wordCount = 0;
bool found = false;
string result = "";

try{
if (File.Exists(Path.Combine(b4pdir, @"scd\"+ var__main_fn))) {
    htStreams.Add("_main_c1", new CStreamReader(Path.Combine(b4pdir, @"scd\"+ var__main_fn), Encoding.UTF8));
    // The first line holds the row and column counts. It is read only to skip it, since the loop
    // overwrites line before using it.
    line = ((StreamReader) htStreams["_main_c1"]).ReadLine();
    line = line == null ? "@eof@" : line;
    row = "1"; 
    rowCount = double.Parse(var__main_row,cul); 
    rowIndex = double.Parse(row,cul);
    while(rowIndex <= rowCount) {
        line = ((StreamReader) htStreams["_main_c1"]).ReadLine();
        line = line == null ? "@eof@" : line;
        // A missing row, past the end of the file, becomes nine empty cells, so short files blank
        // out the rest of the grid.
        if (LCompareEqual(line, "@eof@")) {
            var__main_words = new string[] {"","","","","","","","",""};
        }
        else {
            // No quoting is handled: every comma splits a cell, so "a,b" in one cell becomes two
            // cells.
            var__main_words= line.Split(",".ToCharArray());
        }
        col = "1"; 
        colCount = 2; 
        colIndex = double.Parse(col,cul);
        // Cells 1 and 2 go to both the grid and text boxes TxtScd{row}1 and TxtScd{row}2.
        while(colIndex <= colCount) {
            var__main_scdvalue[(int) (double.Parse(row,cul)),(int) (double.Parse(col,cul))] = var__main_words[(int) ((double.Parse(col,cul)) - 1)] == null ? "" : var__main_words[(int) ((double.Parse(col,cul)) - 1)];
            ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row + col,"main").ToLower(cul)]).Text = var__main_words[(int) ((double.Parse(col,cul)) - 1)] == null ? "" : var__main_words[(int) ((double.Parse(col,cul)) - 1)];

            double nextCol = colIndex = colIndex + 1;
            col = nextCol.ToString(cul);
        }
        // Day cells 3 up to the line's word count go to the grid only. Columns past the last word
        // keep their earlier values, so a 5-word line updates columns 3 to 5.
        col = "3"; 
        wordCount = var__main_words.GetLength(0);
        colIndex = double.Parse(col,cul);
        while(colIndex <= wordCount) {
            var__main_scdvalue[(int) (double.Parse(row,cul)),(int) (double.Parse(col,cul))] = var__main_words[(int) ((double.Parse(col,cul)) - 1)] == null ? "" : var__main_words[(int) ((double.Parse(col,cul)) - 1)];

            double nextCol = colIndex = colIndex + 1;
            col = nextCol.ToString(cul);
        }
        double nextRow = rowIndex = rowIndex + 1;
        row = nextRow.ToString(cul);
    }
    if (htStreams.Contains("_main_c1")) {
       ((IStream) htStreams["_main_c1"]).Close();
       htStreams.Remove("_main_c1");
       GC.Collect();
    }
}
// DayOfWeek.ToString() gives the English enum name whatever the culture, which is why the checks
// compare English names.
found = false;
weekdayName = DateTime.Now.DayOfWeek.ToString();
while (true) {
    if (weekdayName == "Monday") {
        var__main_weeknow = 1;
        found = true;
    }
    else if (weekdayName == "Tuesday") {
        var__main_weeknow = 2;
        found = true;
    }
    else if (weekdayName == "Wednesday") {
        var__main_weeknow = 3;
        found = true;
    }
    else if (weekdayName == "Thursday") {
        var__main_weeknow = 4;
        found = true;
    }
    else if (weekdayName == "Friday") {
        var__main_weeknow = 5;
        found = true;
    }
    else if (weekdayName == "Saturday") {
        var__main_weeknow = 6;
        found = true;
    }
    else if (weekdayName == "Sunday") {
        var__main_weeknow = 7;
        found = true;
    }
    // weekdayName is never empty here, so the loop always ends after its first pass.
    if (found || weekdayName != "") break;
    weekdayName = "0";
}
// Shows the current day in column 3: for Monday (1) each box TxtScd{row}3 gets grid column 3.
row = "1"; 
rowCount = double.Parse(var__main_row,cul); 
rowIndex = double.Parse(row,cul);
while(rowIndex <= rowCount) {
    ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row +"3","main").ToLower(cul)]).Text = var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2] == null ? "" : var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2];
    double nextRow = rowIndex = rowIndex + 1;
    row = nextRow.ToString(cul);
}
result = "";
} catch (Exception sm){
// A read that fails part way still closes the file and frees the "_main_c1" key for the next
// file sub.
if (htStreams.Contains("_main_c1")) {
   ((IStream) htStreams["_main_c1"]).Close();
   htStreams.Remove("_main_c1");
}
ShowError(sm,"_main_scd");
result = "";
}
return result;
} // end of  sub 'scd'
/// <summary>
/// Steps the shown day back by one, doing nothing on Monday (1). Before moving, it copies the
/// edited column 3 boxes into the grid for the current day, so unsaved edits survive switching
/// days.
/// </summary>
private string __main_btnback_click() {
string row = "";
double rowCount = 0;
double rowIndex = 0;

try{
if (var__main_weeknow == 1) {
    return "";
}
row = "1"; 
rowCount = double.Parse(var__main_row,cul); 
rowIndex = double.Parse(row,cul);
while(rowIndex <= rowCount) {
    var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2] = ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row +"3","main").ToLower(cul)]).Text;
    double nextRow = rowIndex = rowIndex + 1;
    row = nextRow.ToString(cul);
}
// Needs the copy above done first, because the column index is computed from var__main_weeknow.
var__main_weeknow = var__main_weeknow - 1;
row = "1"; 
rowCount = double.Parse(var__main_row,cul); 
rowIndex = double.Parse(row,cul);
while(rowIndex <= rowCount) {
    ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row +"3","main").ToLower(cul)]).Text = var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2] == null ? "" : var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2];
    double nextRow = rowIndex = rowIndex + 1;
    row = nextRow.ToString(cul);
}
return "";
} catch (Exception sm){
ShowError(sm,"_main_btnback_click");
return "";
}
} // end of  sub '_BtnBack_Click'
/// <summary>
/// Same as the back button but moves forward and does nothing on Sunday (7); edits for the day
/// being left are kept in the grid before the move.
/// </summary>
private string __main_btnnext_click() {
string row = "";
double rowCount = 0;
double rowIndex = 0;

try{
if (var__main_weeknow == 7) {
    return "";
}
row = "1"; 
rowCount = double.Parse(var__main_row,cul); 
rowIndex = double.Parse(row,cul);
while(rowIndex <= rowCount) {
    var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2] = ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row +"3","main").ToLower(cul)]).Text;
    double nextRow = rowIndex = rowIndex + 1;
    row = nextRow.ToString(cul);
}
var__main_weeknow = var__main_weeknow + 1;
row = "1"; 
rowCount = double.Parse(var__main_row,cul); 
rowIndex = double.Parse(row,cul);
while(rowIndex <= rowCount) {
    ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row +"3","main").ToLower(cul)]).Text = var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2] == null ? "" : var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2];
    double nextRow = rowIndex = rowIndex + 1;
    row = nextRow.ToString(cul);
}
return "";
} catch (Exception sm){
ShowError(sm,"_main_btnnext_click");
return "";
}
} // end of  sub '_BtnNext_Click'
/// <summary>
/// Uses the list's value as the new file name and reloads the grid and text boxes from it; the
/// index argument is not used.
/// </summary>
private string __main_comfile_selectionchanged(string var__main_index, string var__main_value) {

try{
var__main_scdfile = var__main_value;
__main_scd(var__main_scdfile);
return "";
} catch (Exception sm){
ShowError(sm,"_main_comfile_selectionchanged");
return "";
}
} // end of  sub '_ComFile_SelectionChanged'
/// <summary>
/// Writes the grid back to the current schedule file, overwriting it, then records that file's name
/// in Schedule.ini. Each write happens only when the target file already exists, so neither file is
/// ever created here.
/// </summary>
private string __main_btnsave_click() {
string line = "";
string row = "";
string col = "";
double rowCount = 0;
double rowIndex = 0;
double colCount = 0;
double colIndex = 0;
string result = "";

try{
row = "1"; 
rowCount = double.Parse(var__main_row,cul); 
rowIndex = double.Parse(row,cul);
// Saves the current day's edits into the grid first, since the day cells are written from the
// grid, not from the text boxes.
while(rowIndex <= rowCount) {
    var__main_scdvalue[(int) (double.Parse(row,cul)),var__main_weeknow + 2] = ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row +"3","main").ToLower(cul)]).Text;
    double nextRow = rowIndex = rowIndex + 1;
    row = nextRow.ToString(cul);
}
if (File.Exists(Path.Combine(b4pdir, @"scd\"+ var__main_scdfile))) {
    htStreams.Add("_main_c1", new CStreamWriter(Path.Combine(b4pdir, @"scd\"+ var__main_scdfile), false, Encoding.UTF8));
    ((StreamWriter) htStreams["_main_c1"]).WriteLine(var__main_row + "," + var__main_col);
    row = "1"; 
    rowCount = double.Parse(var__main_row,cul); 
    rowIndex = double.Parse(row,cul);
    while(rowIndex <= rowCount) {
        line = "";
        col = "1"; 
        colCount = 2; 
        colIndex = double.Parse(col,cul);
        while(colIndex <= colCount) {
            // Number and subject come straight from the text boxes, so edits there are saved even
            // though they are never copied into the grid.
            line = line + ((CEnhancedTextBox) htControls["_" + Other.FixRuntimeControlName("TxtScd"+ row + col,"main").ToLower(cul)]).Text + ",";

            double nextCol = colIndex = colIndex + 1;
            col = nextCol.ToString(cul);
        }
        col = "3"; 
        // Day columns 3 to 9 come from the grid, and a null cell is written as an empty field.
        colCount = double.Parse(var__main_col,cul);
        colIndex = double.Parse(col,cul);
        while(colIndex <= colCount) {
            line = line + (var__main_scdvalue[(int) (double.Parse(row,cul)),(int) (double.Parse(col,cul))] == null ? "" : var__main_scdvalue[(int) (double.Parse(row,cul)),(int) (double.Parse(col,cul))]) + ",";
            double nextCol = colIndex = colIndex + 1;
            col = nextCol.ToString(cul);
        }
        ((StreamWriter) htStreams["_main_c1"]).WriteLine(Other.SubString(line, 0,line.Length - 1));
        double nextRow = rowIndex = rowIndex + 1;
        row = nextRow.ToString(cul);
    }
    if (htStreams.Contains("_main_c1")) {
       ((IStream) htStreams["_main_c1"]).Close();
       htStreams.Remove("_main_c1");
       GC.Collect();
    }
}
if (File.Exists(Path.Combine(b4pdir, @"Schedule.ini"))) {
    htStreams.Add("_main_c1", new CStreamWriter(Path.Combine(b4pdir, @"Schedule.ini"), false, Encoding.UTF8));
    ((StreamWriter) htStreams["_main_c1"]).WriteLine(var__main_scdfile);
    if (htStreams.Contains("_main_c1")) {
       ((IStream) htStreams["_main_c1"]).Close();
       htStreams.Remove("_main_c1");
       GC.Collect();
    }
}
result = "";
} catch (Exception sm){
ShowError(sm,"_main_btnsave_click");
result = "";
}
return result;
} // end of  sub '_BtnSave_Click'
/// <summary>
/// Shows the current time in the clock label using timeFormat, "HH:mm" as set in the constructor.
/// </summary>
private string __main_timer1_tick() {
string result = "";

try{
((CEnhancedLabel) htControls["_" + Other.FixRuntimeControlName("LblNow","main").ToLower(cul)]).Text = DateTime.Now.ToString(timeFormat,cul);
result = "";
} catch (Exception sm){
ShowError(sm,"_main_timer1_tick");
result = "";
}
return result;
} // end of  sub '_Timer1_Tick'
/// <summary>
/// Closes the main form when one is recorded, otherwise shuts down directly through CloseProgram;
/// the quit menu does the same.
/// </summary>
private string __main_btnexit_click() {

try{
if (mainForm != null) { 
    mainForm.Close();
} else {
    CloseProgram();
}
return "";
} catch (Exception sm){
ShowError(sm,"_main_btnexit_click");
return "";
}
} // end of  sub '_BtnExit_Click'
private string __main_menuquit_click() {

try{
if (mainForm != null) { 
    mainForm.Close();
} else {
    CloseProgram();
}
return "";
} catch (Exception sm){
ShowError(sm,"_main_menuquit_click");
return "";
}
} // end of  sub '_MenuQuit_Click'
/// <summary>
/// Shows the program's about text in a message box.
/// </summary>
private string __main_menuabout_click() {
string result = "";

try{
MessageBox.Show("SchedulePPC1.0" + "\r" + "示例工作室® 2011.2©" + "\r" + "blog.example/schedule" + "\r" + "author@mail.example" + "\r" + "shop.example","",MessageBoxButtons.OK,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
result = "";
} catch (Exception sm){
ShowError(sm,"_main_menuabout_click");
result = "";
}
return result;
} // end of  sub '_MenuAbout_Click'
/// <summary>
/// Toggles the panel between its normal position and one shifted up by half the usable height, and
/// flips the arrow to match.
/// </summary>
private string __main_menuupdown_click() {
string result = "";

try{
if (__main_menuupdown.Text == "↑") {
    // With a 640-pixel screen and scaleY and fixY of 1: (640 − 52) / 2 = 294, so Top becomes −294
    // and the lower half of the grid comes into view.
    __main_panelscd.Top = (int)((0 - (Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY/2)*fixY);
    __main_menuupdown.Text = "↓";
}
else {
    __main_panelscd.Top = 0;
    __main_menuupdown.Text = "↑";
}
result = "";
} catch (Exception sm){
ShowError(sm,"_main_menuupdown_click");
result = "";
}
return result;
} // end of  sub '_MenuUpDown_Click'
}//class
}//namespace
