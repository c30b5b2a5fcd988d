/*
 * Renders an XML document into a rich text box as formatted text. Load parses the file and hands
 * the root to LoadXml, which walks child nodes recursively and sends each element name to an
 * Append method. Each Append method sets formatting on the base formatter, writes the node's
 * content (usually by recursing into LoadXml), and then restores formatting. Color and size
 * attributes are applied before the content, and color is undone afterward through the collection
 * ApplyAttributes returns, so each apply is paired with a reset. Load and parse failures are shown
 * in an exception dialog instead of being thrown.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Xml;
using ELLARIO.Fonty.Controls;
using ELLARIO.Utility.ApplicationUtility;
using ELLARIO.Utility.Extensions;
using Drawing = System.Drawing;

namespace ELLARIO.Fonty
{
  public class AboutRichTextBoxFormatter : RichTextBoxFormatter
  {
    public AboutRichTextBoxFormatter(string filename)
      : base(filename)
    {
    }

    public override void Load(RichTextBox rtb)
    {
      RichTextBox = rtb;
      SetBaseIndent(20);
      try
      {
        var doc = new XmlDocument();
        doc.Load(FileName);
        // Clearing comes only after the XML has loaded, so a parse failure leaves the earlier text
        // in place.
        RichTextBox.Text = string.Empty;

        var root = doc.DocumentElement;
        LoadXml(root);
      }
      catch (Exception e)
      {
        Dialog.ShowException("Could not load {0}".T(Path.GetFileName(FileName)), e);
      }
    }

    private void LoadXml(XmlNode parent)
    {
      foreach (XmlNode node in parent.ChildNodes)
      {
        var name = node.Name;

        // Any element with the field- prefix is written as a name/value line, whatever follows the
        // prefix.
        if (name.StartsWith("field-"))
        {
          AppendField(node);
          continue;
        }
        else if (name == "#text")
        {
          // Bare text is appended as-is and takes whatever formatting the enclosing element set
          // up.
          RichTextBox.AppendText(node.Value);
          continue;
        }

        // Unrecognized element names fall through to a recursive LoadXml, so a wrapper element
        // renders its children with no formatting of its own.
        if (name == "title")
          AppendTitle(node);
        else if (name == "subtitle")
          AppendSubTitle(node);
        else if (name == "copyright")
          AppendCopyright(node);
        else if (name == "package")
          AppendPackageName(node);
        else if (name == "text")
          AppendText(node);
        else if (name == "line")
          AppendColoredLine(node);
        else if (name == "version")
          AppendVersion(node);
        else if (name == "span")
          AppendSpan(node);
        else
          LoadXml(node);
      }
    }

    private void Append(XmlNode node)
    {
      LoadXml(node);
    }

    private void AppendLine(XmlNode node)
    {
      if (node.FirstChild != null)
        RichTextBox.AppendText(node.FirstChild.Value);
      RichTextBox.AppendText(Environment.NewLine);
    }

    private void AppendVersion(XmlNode node)
    {
      // The node's children are ignored and the product version string is written in their place.
      Append(ApplicationInfo.ProductVersion);
    }

    private void AppendSpan(XmlNode node)
    {
      var attributes = ApplyAttributes(node);

      Append(node);

      ResetAttributes(attributes);
    }

    private void AppendTitle(XmlNode node)
    {
      // Bold is set before the attributes, so a color or size on the title applies on top of it;
      // SetNormal undoes the bold after the reset.
      SetBold();

      var attributes = ApplyAttributes(node);

      Append(node);
      AppendLine();

      ResetAttributes(attributes);

      SetNormal();
    }

    private void AppendSubTitle(XmlNode node)
    {
      SetParagraphSpacing(3, 6);

      var attributes = ApplyAttributes(node);

      Append(node);
      AppendLine();

      ResetAttributes(attributes);

      SetParagraphSpacing(0, 0);
    }

    private void AppendCopyright(XmlNode node)
    {
      var attributes = ApplyAttributes(node);

      Append(node);
      AppendLine();

      ResetAttributes(attributes);
    }

    private void AppendColoredLine(XmlNode node)
    {
      var attributes = ApplyAttributes(node);

      SetParagraphSpacing(12, 0);

      // The element's content is ignored; a run of 160 hyphens in the element's color stands in
      // for a horizontal rule.
      Append("-".Repeat(160));
      AppendLine();

      SetParagraphSpacing(0, 0);

      ResetAttributes(attributes);
    }

    private void AppendText(XmlNode node)
    {
      var attributes = ApplyAttributes(node);

      SetParagraphSpacing(3, 3);

      Append(node);
      AppendLine();

      SetParagraphSpacing(0, 0);

      ResetAttributes(attributes);
    }

    private void AppendPackageName(XmlNode node)
    {
      // Package names ignore attributes; SetBold(10) is their only formatting.
      SetBold(10);

      Append(node);
      AppendLine();

      SetNormal();
    }

    private void AppendField(XmlNode node)
    {
      var attributes = ApplyAttributes(node);

      // Only the first child's value is used, so an empty element gives an empty value; e.g.
      // <field-Build>42</field-Build> becomes "Build:", a tab, then "42".
      var v = node.FirstChild == null
        ? string.Empty : node.FirstChild.Value;
      AppendLine("{0}:\t{1}".T(node.Name.Replace("field-", ""), v));

      ResetAttributes(attributes);
    }

    private NameValueCollection ApplyAttributes(XmlNode node)
    {
      var attributes = node.Attributes;
      // Non-element nodes have no attribute collection; null is returned and ResetAttributes
      // treats it as nothing to undo.
      if (attributes == null) return null;

      var returnValue = new NameValueCollection();

      string url = null;
      var color = RichTextBox.ForeColor;

      foreach (XmlAttribute att in attributes)
      {
        if (att.Name == "url")
        {
          url = att.Value;
        }
        if (att.Name == "color")
        {
          // Color.FromName takes known color names; an unknown name yields a color with zero ARGB
          // instead of throwing.
          color = Color.FromName(att.Value);
          SetColor(color);
          returnValue.Add("color", att.Value);
        }
        if (att.Name == "size")
        {
          double size = 0;
          // A size that doesn't parse as a double is skipped and not recorded.
          if (double.TryParse(att.Value, out size))
          {
            SetSize(size);
            returnValue.Add("size", att.Value);
          }
        }
      }

      return returnValue;
    }

    private void ResetAttributes(NameValueCollection attributes)
    {
      if (attributes == null) return;

      // Color goes back to the box's ForeColor, not to a color set by an enclosing element, so a
      // colored span nested in another reverts to the default.
      if (attributes["color"] != null)
        SetColor(RichTextBox.ForeColor);
    }
  }
}
