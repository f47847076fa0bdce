// The Dbasic runtime that b4p.cs is compiled against: the table of the program's objects, its file
// streams and the helpers it calls through Other. Each class has only the members b4p.cs uses.
using System.Collections;
using System.IO;
using System.Text;

namespace Dbasic {
/// <summary>
/// The program's objects by their lower-case names.
/// </summary>
public class CHtControls : Hashtable { }
/// <summary>
/// The type of b4p.numbersCompare; the program uses none of its members.
/// </summary>
public class CCompareNumbers { }
/// <summary>
/// A stream kept in b4p.htStreams, which the file subs and CloseProgram close.
/// </summary>
public interface IStream {
   void Close();
}
public class CStreamReader : StreamReader, IStream {
   public CStreamReader(string path, Encoding encoding) : base(path, encoding) { }
}
public class CStreamWriter : StreamWriter, IStream {
   public CStreamWriter(string path, bool append, Encoding encoding) : base(path, append, encoding) { }
}
public class Other {
   private b4p b;
   public Other(b4p b) {
      this.b = b;
   }
   /// <summary>
   /// Gives "_main_BtnBack" for ("BtnBack", "main"). The program puts "_" before it and lower-cases
   /// it to name the control "__main_btnback".
   /// </summary>
   public string FixRuntimeControlName(string name, string module) {
      return "_" + module + "_" + name;
   }
   /// <summary>
   /// Adds the paths of the files matching pattern in folder (under b4pdir when relative) to the
   /// ArrayList held in htControls under arrayListName, and returns their count.
   /// </summary>
   public int FileSearch(string arrayListName, string folder, string pattern) {
      string[] files = Directory.GetFiles(Path.Combine(b.b4pdir, folder), pattern);
      ((ArrayList) b.htControls[arrayListName]).AddRange(files);
      return files.Length;
   }
   public string SubString(string text, int start, int count) {
      return text.Substring(start, count);
   }
}
}
