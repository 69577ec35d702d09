// Stands in for the Ookii.Dialogs.Wpf folder dialog, which no package registry here serves. It
// shows the Windows Forms folder dialog.
namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; } = string.Empty;

        public bool? ShowDialog()
        {
            using var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = SelectedPath };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            SelectedPath = dialog.SelectedPath;
            return true;
        }
    }
}
