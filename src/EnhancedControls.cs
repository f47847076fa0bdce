// The Windows Forms controls of the Dbasic runtime that b4p.cs builds its window from. Each control
// is built with the program, has the name it is kept under in htControls, and AddEvents() hooks its
// event to the sub "<name>_<event>" when htSubs holds one.
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Dbasic.EnhancedControls {
public interface IEnhancedControl {
   void AddRunTimeEvent(string eventName, string subName);
}
public class CEnhancedObject {
   public Hashtable htShemotAzamim = new Hashtable();
   private b4p b;
   public CEnhancedObject(b4p b) {
      this.b = b;
   }
   /// <summary>
   /// Hooks the event eventName of obj, an EventHandler event, to the sub subName, which takes no
   /// arguments.
   /// </summary>
   public void AddRunTimeEvent(object obj, string name, string eventName, string subName) {
      EventInfo ev = obj.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
      ev.AddEventHandler(obj, new EventHandler(delegate { ((b4p.del0) b.htSubs[subName])(); }));
   }
   internal void AddEvent(object obj, string name, string eventName) {
      string subName = name + "_" + eventName.ToLower();
      if (b.htSubs.Contains(subName)) AddRunTimeEvent(obj, name, eventName, subName);
   }
}
public class CEnhancedForm : Form {
   private b4p b;
   public string name;
   /// <summary>
   /// Draws on the form's background image, so the drawing stays on the form.
   /// </summary>
   public Graphics graphics;
   public CEnhancedForm(b4p b) {
      this.b = b;
      BackgroundImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
      graphics = Graphics.FromImage(BackgroundImage);
   }
   public void AddEvents() { }
   /// <summary>
   /// Shows the form over the whole screen. The first form shown becomes mainForm, and closing it
   /// runs CloseProgram.
   /// </summary>
   public void show() {
      if (b.mainForm == null) {
         b.mainForm = this;
         FormClosed += delegate { b.CloseProgram(); };
      }
      b.shownForm = this;
      FormBorderStyle = FormBorderStyle.None;
      StartPosition = FormStartPosition.Manual;
      Bounds = Screen.PrimaryScreen.Bounds;
      Show();
   }
}
public class CEnhancedPanel : Panel {
   public string name;
   public CEnhancedPanel(b4p b) { }
   public void AddEvents() { }
}
public class CEnhancedLabel : Label {
   public string name;
   public CEnhancedLabel(b4p b) { }
}
public class CEnhancedButton : Button {
   private b4p b;
   public string name;
   public CEnhancedButton(b4p b) {
      this.b = b;
   }
   public void AddEvents() {
      b.CEnhancedObject.AddEvent(this, name, "Click");
   }
}
public class CEnhancedTextBox : TextBox {
   public string name;
   public CEnhancedTextBox(b4p b) { }
   public void AddEvents() { }
}
/// <summary>
/// A drop-down list. Its sub "<name>_selectionchanged" gets the selected index and the selected
/// item's text.
/// </summary>
public class CEnhancedCombo : ComboBox {
   private b4p b;
   public string name;
   public CEnhancedCombo(b4p b) {
      this.b = b;
      DropDownStyle = ComboBoxStyle.DropDownList;
   }
   public void AddEvents() {
      string subName = name + "_selectionchanged";
      if (b.htSubs.Contains(subName)) SelectedIndexChanged += delegate {
         ((b4p.del2) b.htSubs[subName])(SelectedIndex.ToString(b4p.cul), SelectedItem.ToString());
      };
   }
}
public class CEnhancedTimer : Timer {
   private b4p b;
   public string name;
   public CEnhancedTimer(b4p b) {
      this.b = b;
   }
   public void AddEvents() {
      b.CEnhancedObject.AddEvent(this, name, "Tick");
   }
}
public class CEnhancedMenu : MenuItem {
   private b4p b;
   public string name;
   public CEnhancedMenu(b4p b) {
      this.b = b;
   }
   /// <summary>
   /// On a form the item goes into the form's main menu; on a menu item it becomes its sub-item,
   /// a separator when its text is "-".
   /// </summary>
   public void AddToObject(string parentName) {
      object parent = b.htControls[parentName];
      if (parent is Form) {
         if (((Form) parent).Menu == null) ((Form) parent).Menu = new MainMenu();
         ((Form) parent).Menu.MenuItems.Add(this);
      } else {
         ((MenuItem) parent).MenuItems.Add(this);
      }
   }
   public void AddEvents() {
      b.CEnhancedObject.AddEvent(this, name, "Click");
   }
}
}
