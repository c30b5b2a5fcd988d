/*
 * Converts a task dialog result into an integer code or into a Windows Forms DialogResult. Each
 * conversion is a switch with a default that catches any value it does not name.
 */
namespace ELLARIO.Fonty
{
    using Luminous.Windows.Forms;
    using System.Windows.Forms;

    public static class TaskDialogResultExtensions
    {
        /// <summary>
        /// Cancel gives -1, and the other named results give 0 through 10 in the order listed. None
        /// and any unlisted value both give 0, so a result of 0 cannot tell them apart.
        /// </summary>
        public static int ToInt(this TaskDialogResult input)
        {
            switch (input)
            {
                case TaskDialogResult.Cancel:
                    return -1;
                case TaskDialogResult.None:
                    return 0;
                case TaskDialogResult.Ok:
                    return 1;
                case TaskDialogResult.Abort:
                    return 2;
                case TaskDialogResult.Retry:
                    return 3;
                case TaskDialogResult.Ignore:
                    return 4;
                case TaskDialogResult.Yes:
                    return 5;
                case TaskDialogResult.No:
                    return 6;
                case TaskDialogResult.Continue:
                    return 7;
                case TaskDialogResult.Search:
                    return 8;
                case TaskDialogResult.Configure:
                    return 9;
                case TaskDialogResult.Apply:
                    return 10;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only results with a same-named DialogResult member are mapped. Continue, Search,
        /// Configure, Apply and any other value fall to the default and become None.
        /// </summary>
        public static DialogResult ToDialogResult(this TaskDialogResult input)
        {
            switch (input)
            {
                case TaskDialogResult.None:
                    return DialogResult.None;
                case TaskDialogResult.Ok:
                    return DialogResult.OK;
                case TaskDialogResult.Cancel:
                    return DialogResult.Cancel;
                case TaskDialogResult.Abort:
                    return DialogResult.Abort;
                case TaskDialogResult.Retry:
                    return DialogResult.Retry;
                case TaskDialogResult.Ignore:
                    return DialogResult.Ignore;
                case TaskDialogResult.Yes:
                    return DialogResult.Yes;
                case TaskDialogResult.No:
                    return DialogResult.No;
                default:
                    return DialogResult.None;
            }
        }
    }
}
