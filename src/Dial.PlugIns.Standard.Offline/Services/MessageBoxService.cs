/*
 * Thin wrapper that passes text, caption, buttons and icon to the Windows Forms MessageBox and
 * returns the pressed button. Callers depend on IMessageBoxService, so the dialog can be replaced
 * by another implementation.
 */
using System.Windows.Forms;
using Dial.PlugIns.Standard.Offline.Abstractions;

namespace Dial.PlugIns.Standard.Offline.Services;

    public class MessageBoxService : IMessageBoxService
    {
        public DialogResult Show(string messageText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            return MessageBox.Show(messageText, caption, button, icon);
        }

        public DialogResult Show(string messageText, string caption)
        {
            return MessageBox.Show(messageText, caption);
        }
    }
