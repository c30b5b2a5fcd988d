/*
 * Provides a chainable writer over the project's RichTextBox. Each method returns the formatter,
 * so calls can be strung together, and subclasses implement Load to write their content. Most
 * style setters first collapse the selection to the end of the text. The font, colour or indent
 * they set therefore applies to text appended afterwards, not to existing text. Indents are
 * measured from BaseIndent, which the RichTextBox constructor sets to 20.
 */
using System;
using System.Linq;
using System.Drawing;
using ELLARIO.Fonty.Controls;

namespace ELLARIO.Fonty
{
    public abstract class RichTextBoxFormatter
    {
        public virtual RichTextBox RichTextBox { get; protected set; }
        public virtual string FileName { get; set; }
        public virtual int BaseIndent { get; protected set; }
        public Font DefaultFont { get; private set; }

        public RichTextBoxFormatter(RichTextBox rtb)
        {
            RichTextBox = rtb;

            // Setting the base indent also applies it at the current end of the box.
            SetBaseIndent(20);
        }

        public RichTextBoxFormatter(string filename)
        {
            // This constructor sets only FileName; RichTextBox stays null until a subclass assigns
            // it through the protected setter.
            FileName = filename;
        }

        public abstract void Load(RichTextBox rtb);


        public virtual RichTextBoxFormatter SelectAll()
        {
            RichTextBox.SelectAll();
            return this;
        }

        public virtual RichTextBoxFormatter SelectNone()
        {
            // Only the selection goes: the caret moves to the end and the text stays.
            RichTextBox.Select(RichTextBox.TextLength, 0);
            return this;
        }

        public virtual RichTextBoxFormatter Append(string text)
        {
            RichTextBox.AppendText(text);
            return this;
        }

        public virtual RichTextBoxFormatter Append(string fmt, params object[] args)
        {
            RichTextBox.AppendText(fmt.T(args));
            return this;
        }

        public virtual RichTextBoxFormatter AppendBold(string text, params object[] args)
        {
            // The font is remembered so it can be restored after the bold run.
            Font currentFont = RichTextBox.SelectionFont;
            // Example: with 10 characters present and "Hi" appended, start is 10 and end is 12, so
            // the selection covers two characters starting at 10.
            int start = RichTextBox.Text.Length;
            RichTextBox.AppendText(text.T(args));
            int end = RichTextBox.Text.Length;
            RichTextBox.Select(start, end - start);
            // Keeps the family and size of the remembered font and switches only the style to
            // bold.
            RichTextBox.SelectionFont = new Font(currentFont, FontStyle.Bold);
            // Collapsing to the end and restoring the remembered font keeps the following text in
            // the original style.
            RichTextBox.Select(RichTextBox.TextLength, 0);
            RichTextBox.SelectionFont = currentFont;
            return this;
        }

        public virtual RichTextBoxFormatter AppendLine(string text)
        {
            RichTextBox.AppendText(text);
            RichTextBox.AppendText(Environment.NewLine);
            return this;
        }

        public virtual RichTextBoxFormatter AppendLine()
        {
            RichTextBox.AppendText(Environment.NewLine);
            return this;
        }

        public virtual RichTextBoxFormatter AppendLine(string fmt, params object[] args)
        {
            RichTextBox.AppendText(fmt.T(args));
            RichTextBox.AppendText(Environment.NewLine);
            return this;
        }

        public virtual RichTextBoxFormatter SetFont(Font font)
        {
            SelectNone();
            RichTextBox.SelectionFont = font;
            return this;
        }

        public virtual RichTextBoxFormatter SetFont(FontFamily family)
        {
            SelectNone();
            // Keeps the size and style at the insertion point and changes only the family.
            RichTextBox.SelectionFont = new Font(family,
                RichTextBox.SelectionFont.Size, RichTextBox.SelectionFont.Style);
            return this;
        }

        public virtual RichTextBoxFormatter SetMonospace()
        {
            SetFont(FontFamily.GenericMonospace);
            return this;
        }

        public virtual RichTextBoxFormatter SetSerif()
        {
            SetFont(FontFamily.GenericSerif);
            return this;
        }

        public virtual RichTextBoxFormatter SetSansSerif()
        {
            SetFont(FontFamily.GenericSansSerif);
            return this;
        }

        public virtual RichTextBoxFormatter SetBold(double size)
        {
            SelectNone();
            // The style becomes Bold alone, so italic or underline at the insertion point is
            // dropped. The family is kept and the size is replaced.
            RichTextBox.SelectionFont = new Font(
            RichTextBox.SelectionFont.FontFamily, (float)size,
                FontStyle.Bold);
            return this;
        }

        public virtual RichTextBoxFormatter SetBold()
        {
            // Keeps the current size; at 12 points this becomes SetBold(12.0).
            SetBold((double)RichTextBox.SelectionFont.Size);
            return this;
        }

        public virtual RichTextBoxFormatter ClearBold()
        {
            SelectNone();
            // Keeps family and size but clears every style flag, not only bold.
            RichTextBox.SelectionFont = new Font(
                RichTextBox.SelectionFont,
                FontStyle.Regular);
            return this;
        }

        public virtual RichTextBoxFormatter SetRegular(double size)
        {
            // Takes the family from the control's base Font rather than the selection. It does not
            // collapse the selection first, so it applies to whatever is selected when it is
            // called.
            RichTextBox.SelectionFont = new Font(
                RichTextBox.Font.FontFamily, (float)size,
                FontStyle.Regular);
            return this;
        }

        public virtual RichTextBoxFormatter SetRegular()
        {
            SelectNone();
            RichTextBox.SelectionFont = new Font(RichTextBox.SelectionFont, FontStyle.Regular);
            return this;
        }

        public virtual RichTextBoxFormatter SetNormal()
        {
            SelectNone();
            // Resets the font at the insertion point to the control's base Font.
            RichTextBox.SelectionFont = RichTextBox.Font;
            return this;
        }


        public virtual RichTextBoxFormatter SetSize(double size)
        {
            SelectNone();
            RichTextBox.SelectionFont = new Font(
                RichTextBox.SelectionFont.FontFamily, (float)size,
                RichTextBox.SelectionFont.Style);
            return this;
        }

        public virtual RichTextBoxFormatter SetSize()
        {
            // Restores the control's base size while keeping the family and style at the insertion
            // point.
            SetSize((double)(RichTextBox.Font.Size));
            return this;
        }

        public virtual RichTextBoxFormatter SetColor(Color color)
        {
            SelectNone();
            RichTextBox.SelectionColor = color;
            return this;
        }

        public virtual RichTextBoxFormatter ClearColor()
        {
            // ForeColor is the control's default text colour.
            SetColor(RichTextBox.ForeColor);
            return this;
        }

        public virtual RichTextBoxFormatter SetBaseIndent(int size)
        {
            SelectNone();

            // Stored before SetIndent runs, so that an offset of 0 resolves to the new base.
            BaseIndent = size;

            SetIndent(0);

            return this;
        }

        public virtual RichTextBoxFormatter SetIndent(int size)
        {
            SelectNone();
            // Offsets are relative: with BaseIndent at 20, SetIndent(10) gives 30 and ClearIndent
            // gives 20.
            RichTextBox.SelectionIndent = BaseIndent + size;
            return this;
        }

        public virtual RichTextBoxFormatter ClearIndent()
        {
            SetIndent(0);
            return this;
        }

        public virtual RichTextBoxFormatter SetHangingIndent(int size)
        {
            SelectNone();
            // Unlike SetIndent, the hanging indent is not offset by BaseIndent.
            RichTextBox.SelectionHangingIndent = size;
            return this;
        }

        public virtual RichTextBoxFormatter ClearHangingIndent()
        {
            SelectNone();
            RichTextBox.SelectionHangingIndent = 0;
            return this;
        }

        public virtual RichTextBoxFormatter SetParagraphSpacing(
            float before, float after)
        {
            SetParagraphSpacingBefore(before);
            SetParagraphSpacingAfter(after);
            return this;
        }

        public virtual RichTextBoxFormatter SetParagraphSpacingBefore(
            float spacing)
        {
            SelectNone();
            return this;
        }

        public virtual RichTextBoxFormatter SetParagraphSpacingAfter(
            float spacing)
        {
            SelectNone();
            return this;
        }
    }
}
