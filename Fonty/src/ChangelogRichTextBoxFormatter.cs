/*
 * Formats a plain-text changelog into a rich text box, line by line. A line whose first non-blank
 * character is +, *, ! or % becomes a colored bullet. Any other line is a bold heading when it is
 * the first line, ends with a colon, or follows a blank line in the box, and ordinary text
 * otherwise. Every bullet restores the indent of 20 after writing itself.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using ELLARIO.Fonty.Controls;

namespace ELLARIO.Fonty
{
  public class ChangelogRichTextBoxFormatter : RichTextBoxFormatter
  {
    public ChangelogRichTextBoxFormatter(string filename)
      : base(filename)
    {
    }

    public override void Load(RichTextBox rtb)
    {
      RichTextBox = rtb;

      try
      {
        using (StreamReader sr = File.OpenText(FileName))
        {
          RichTextBox.Text = string.Empty;
          SetBaseIndent(20);
          SetHangingIndent(20);
          string s;
          while ((s = sr.ReadLine()) != null)
          {
            LoadLine(s);
          }
        }
      }
      catch (Exception e)
      {
        Dialog.ShowException("Could not load {0}".T(Path.GetFileName(FileName)), e);
      }
    }

    private void LoadLine(string line)
    {
      string lead = "";
      // lead is the first non-blank character; a blank line skips the switch entirely and adds
      // nothing.
      if (line.Trim().Length >= 1) switch (lead = line.Trim().Substring(0, 1))
      {
        case "+":
        case "*":
        case "!":
        case "%":
          AppendBoldBullet(line, lead[0]);
          break;
        default:
          if (RichTextBox.Lines.Length == 0 || line.Trim().EndsWith(":")
            || RichTextBox.Lines[RichTextBox.Lines.Length - 1].Trim() == "")
          {
            AppendLine();
            ClearIndent();
            SetBold();
            AppendLine(line);
            ClearBold();
          }
          else
            AppendLine(line);
          break;
      }
    }

    private void AppendBoldBullet(string line, char bullet)
    {
      ClearIndent();

      ClearColor();
      switch (bullet)
      {
        case '+':
          SetColor(Color.DarkGreen);
          break;
        case '*':
          SetColor(Color.DarkBlue);
          break;
        case '!':
          SetColor(Color.DarkOrange);
          break;
        case '%':
          SetColor(Color.DarkGray);
          break;
      }

      SetBold();

      SetIndent(10);
      char c;
      int pos = 0;
      int bulletCount = 0;
      var s = new StringBuilder();
      // Characters before the first bullet are kept, then the run of repeated bullets is counted.
      // E.g. "  ++ Fixed" keeps "  ++" with bulletCount 2 and leaves pos at 5, past the following
      // space, so the rest is "Fixed".
      while ((c = line[pos++]) != bullet)
      {
        s.Append(c);
      }
      while (c == bullet)
      {
        bulletCount++;
        s.Append(c);
        if (line.Length <= pos) break;
        c = line[pos++];
      }
      RichTextBox.AppendText(s.ToString());
      // With a single bullet the rest of the line is plain; with two or more it stays bold.
      if (bulletCount <= 1)
        ClearBold();

      RichTextBox.AppendText("\t");

      AppendLine(line.Substring(pos));

      // Restores the indent used for ordinary lines.
      SetIndent(20);
    }
  }
}
