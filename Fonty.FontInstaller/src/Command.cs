/*
 * Names the operations the installer can be asked to perform, with Unknown as the default zero
 * value.
 */
namespace ELLARIO.Fonty.FontInstaller
{
    public enum Command
    {
        Unknown,
        Install,
        Uninstall,
        Activate,
        Deactivate
    }
}
