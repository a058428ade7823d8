// Stand-in for Ookii.Dialogs (Windows file dialogs): the game only imports the namespace; VistaOpenFileDialog, the
// plugin's open-file dialog, stands there without members as none are called.
namespace Ookii.Dialogs
{
    public class VistaOpenFileDialog
    {
    }
}
