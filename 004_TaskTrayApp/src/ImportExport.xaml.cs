/*
 * Hosts the import/export window and gives the view model its user-facing steps: a folder picker
 * for choosing data paths, yes/no confirmations before an import or export, result message boxes
 * afterwards, and closing the window. The view model calls these through delegate properties set
 * in the constructor, so it never opens dialogs itself. While the view model reports that it is
 * processing, attempts to close the window are cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;
namespace TaskTrayApp
{
    public partial class ImportExport : Window
    {
        /// <summary>
        /// Reads straight from the view model, so it only works once DataContext holds an
        /// ImportExportVM; any other value makes the cast throw.
        /// </summary>
        public bool IsProcessing
        {
            get => ((ImportExportVM)DataContext).IsProcessing;
        }
        public ImportExport()
        {
            InitializeComponent();
            // The same folder picker serves both import and export. The delegates must be assigned
            // here, before any command runs, because the view model's CanExecute checks test them
            // for null.
            var vm = (ImportExportVM)DataContext;
            vm.GetImportDataPath = GetDataPath;
            vm.PreImport = PreImport;
            vm.PostImport = PostImport;
            vm.GetExportDataPath = GetDataPath;
            vm.PreExport = PreExport;
            vm.PostExport = PostExport;
            vm.Exit = Exit;
        }
        private string GetDataPath()
        {
            using (var dialog = new CommonOpenFileDialog
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                IsFolderPicker = true,
            })
            {
                // A cancelled picker returns an empty string, and the view model then keeps its
                // current path.
                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    return dialog.FileName;
                }
                return string.Empty;
            }
        }
        public bool PreImport()
        {
            // Answering No returns false, which stops the import before any process starts.
            return MessageBox.Show(this, Properties.Resources.common_message_confirmImport, Properties.Resources.common_common_notice, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
        public void PostImport(ImportExportError result)
        {
            // The result is the child process exit code cast to ImportExportError, so it can hold
            // values with no named member; those fall to default. UserCancel shows nothing. Import
            // failures show the failedImport text with the numeric code in the title. For example,
            // a launch failure comes back as -99999 and shows common_message_errReboot with
            // "[-99999]" in the title.
            switch (result)
            {
                case ImportExportError.NoError:
                    MessageBox.Show(this, Properties.Resources.common_message_finishImport, Properties.Resources.common_common_notice, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
                case ImportExportError.InvalidArgs:
                case ImportExportError.ImportConfigError:
                case ImportExportError.ImportMediaError:
                case ImportExportError.ImportMediaBackupError:
                case ImportExportError.ImportMediaCopyError:
                case ImportExportError.ImportMediaRevertError:
                case ImportExportError.ImportMediaDataNotFound:
                case ImportExportError.ImportMediaDbNotFound:
                case ImportExportError.ImportConfigDbNotFound:
                case ImportExportError.ImportInvalidDbVersion:
                case ImportExportError.ImportInvalidAppVersion:
                case ImportExportError.ImportInvalidData:
                case ImportExportError.ImportError:
                case ImportExportError.ImportExportInvalidConfig:
                    MessageBox.Show(this, Properties.Resources.common_message_failedImport, $"{Properties.Resources.common_status_error} [{(int)result}]", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case ImportExportError.UserCancel:
                    break;
                case ImportExportError.ServiceStartAndExecFailure:
                case ImportExportError.ServiceStartFailure:
                case ImportExportError.ServiceStopFailure:
                case ImportExportError.Unknown:
                default:
                    MessageBox.Show(this, Properties.Resources.common_message_errReboot, $"{Properties.Resources.common_status_error} [{(int)result}]", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
            }
        }
        public bool PreExport()
        {
            return MessageBox.Show(this, Properties.Resources.common_message_confirmBackup, Properties.Resources.common_common_notice, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
        public void PostExport(ImportExportError result)
        {
            // Follows the same layout as PostImport but with the export failure codes; InvalidArgs
            // appears in both lists.
            switch (result)
            {
                case ImportExportError.NoError:
                    MessageBox.Show(this, Properties.Resources.common_message_finishExport, Properties.Resources.common_common_notice, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
                case ImportExportError.InvalidArgs:
                case ImportExportError.ExportOutputError:
                case ImportExportError.ExportCopyError:
                case ImportExportError.ExportError:
                    MessageBox.Show(this, Properties.Resources.common_message_failedExport, $"{Properties.Resources.common_status_error} [{(int)result}]", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case ImportExportError.UserCancel:
                    break;
                case ImportExportError.ServiceStartAndExecFailure:
                case ImportExportError.ServiceStartFailure:
                case ImportExportError.ServiceStopFailure:
                case ImportExportError.Unknown:
                default:
                    MessageBox.Show(this, Properties.Resources.common_message_errReboot, $"{Properties.Resources.common_status_error} [{(int)result}]", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
            }
        }
        public void Exit()
        {
            Close();
        }
        private void OnClosing(object sender, CancelEventArgs e)
        {
            // Cancelling the close while IsProcessing is true keeps the window open, so the result
            // of the running process still has a window to report to.
            e.Cancel = IsProcessing;
        }
    }
}
