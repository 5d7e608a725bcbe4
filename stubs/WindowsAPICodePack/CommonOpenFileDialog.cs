// Stand-in for the Windows API Code Pack's CommonOpenFileDialog, which no package served here
// holds: only the members that TaskTrayApp's ImportExport window uses, on Windows Forms' dialogs.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    public class CommonOpenFileDialog : IDisposable
    {
        public string InitialDirectory { get; set; }
        public bool IsFolderPicker { get; set; }
        public string FileName { get; private set; }

        /// <summary>
        /// Picks a folder when IsFolderPicker is set, else a file; FileName holds the choice.
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (CommonDialog dialog = IsFolderPicker
                ? new FolderBrowserDialog { SelectedPath = InitialDirectory }
                : (CommonDialog)new OpenFileDialog { InitialDirectory = InitialDirectory })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = (dialog as FolderBrowserDialog)?.SelectedPath ?? ((OpenFileDialog)dialog).FileName;
                return CommonFileDialogResult.Ok;
            }
        }

        /// <summary>Nothing to release: ShowDialog disposes its Windows Forms dialog.</summary>
        public void Dispose()
        {
        }
    }
}
