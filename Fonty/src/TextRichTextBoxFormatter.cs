/*
 * Loads a plain text file into a rich text box one line at a time, under a base and hanging indent
 * of 20, and reports any read error in a dialog.
 */
using System;
using System.IO;
using ELLARIO.Fonty.Controls;

namespace ELLARIO.Fonty
{
  public class TextRichTextBoxFormatter : RichTextBoxFormatter
  {
    public TextRichTextBoxFormatter(RichTextBox rtb)
      : base(rtb)
    {
    }

    public TextRichTextBoxFormatter(string filename)
      : base(filename)
    {
      FileName = filename;
    }

    public override void Load(RichTextBox rtb)
    {
      RichTextBox = rtb;

      try
      {
        using (var sr = File.OpenText(FileName))
        {
          // Text is cleared only after the file opens, so a missing file leaves the existing
          // content in place.
          rtb.Text = string.Empty;
          SetBaseIndent(20);
          SetHangingIndent(20);
          string s;
          while ((s = sr.ReadLine()) != null)
          {
            AppendLine(s);
          }
        }
      }
      catch (Exception e)
      {
        Dialog.ShowException("Could not load {0}".T(Path.GetFileName(FileName)), e);
      }
    }
  }
}
