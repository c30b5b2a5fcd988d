/*
 * Named sample texts, keyed by the label shown to the user. "Custom" maps to an empty string, and
 * two entries hold angle-bracket tokens instead of literal text. Dictionary.Add throws on a
 * repeated key, so every label must stay unique. Multi-line samples separate their lines with
 * CRLF.
 */
using System.Collections.Generic;

namespace ELLARIO.Fonty
{
  public class SpecialSampleStrings : Dictionary<string, string>
  {
    public SpecialSampleStrings(): base()
    {
      this.Add("Custom", "");
      this.Add("Font names", "<familyname>");
      this.Add("Font filename", "<filename>");
      this.Add("Lowercase alphabet", "abcdefghijklmnopqrstuvwxyz");
      this.Add("Uppercase alphabet", "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
      this.Add("Numbers", "1234567890");
      this.Add("Common punctuation", ".:,; ' \" (!?) +-*/=");
      this.Add("Windows Font Viewer text (2 lines)", "abcdefghijklmnopqrstuvwxyz ABCDEFGHIJKLMNOPQRSTUVWXYZ\r\n1234567890.:,; ' \" (!?) +-*/=");
      this.Add("Windows Font Viewer text (3 lines)", "abcdefghijklmnopqrstuvwxyz\r\nABCDEFGHIJKLMNOPQRSTUVWXYZ\r\n1234567890.:,; ' \" (!?) +-*/=");
      this.Add("The quick brown fox jumps over the lazy dog.", "The quick brown fox jumps over the lazy dog.");
      this.Add("Jackdaws love my big sphinx of quartz.", "Jackdaws love my big sphinx of quartz.");
      this.Add("Pack my box with five dozen liquor jugs.", "Pack my box with five dozen liquor jugs.");
    }
  }
}
