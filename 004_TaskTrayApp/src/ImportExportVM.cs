/*
 * Backs the import/export window. It holds the chosen import and export paths and the import
 * options, exposes them as bindable properties and commands, and runs the import, export and size
 * query as a script launched through the program at NodePath in a separate process. UI steps such
 * as picking a folder, confirming and showing results come in through delegate properties that the
 * window sets. Each operation runs in order: pick a path, confirm, set IsProcessing, await the
 * child's exit code, clear IsProcessing, then pass the code on. That exit code doubles as an
 * ImportExportError value.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using TaskTrayApp.MVVM;
namespace TaskTrayApp
{
    class ImportExportVM : BindableBase
    {
        /// <summary>
        /// Each delegate is optional except where a CanExecute check requires it. A null Pre hook
        /// skips confirmation, and a null Post hook drops the result.
        /// </summary>
        public Func<string> GetImportDataPath { get; set; }
        public Func<bool> PreImport { get; set; }
        public Action<ImportExportError> PostImport { get; set; }
        public Func<string> GetExportDataPath { get; set; }
        public Func<bool> PreExport { get; set; }
        public Action<ImportExportError> PostExport { get; set; }
        public Action Exit { get; set; }

        private string _importData;
        public string ImportData
        {
            get => _importData;
            set => SetProperty(ref _importData, value);
        }

        private bool _isImportConfig = true;
        public bool IsImportConfig
        {
            get => _isImportConfig;
            set => SetProperty(ref _isImportConfig, value);
        }

        private bool _isImportMedia = true;
        public bool IsImportMedia
        {
            get => _isImportMedia;
            set => SetProperty(ref _isImportMedia, value);
        }

        private string _exportData;
        public string ExportData
        {
            get => _exportData;
            set => SetProperty(ref _exportData, value);
        }

        private string _exportDataSize = "---";
        public string ExportDataSize
        {
            get => _exportDataSize;
            set => SetProperty(ref _exportDataSize, value);
        }

        private bool _isProcessing;
        public bool IsProcessing
        {
            get => _isProcessing;
            set
            {
                // IsEnabled is derived from IsProcessing, so its change notice must be raised here
                // alongside it for bindings to refresh.
                if (SetProperty(ref _isProcessing, value))
                {
                    OnPropertyChanged(() => IsEnabled);
                }
            }
        }
        public bool IsEnabled
        {
            get => !IsProcessing;
        }

        private ICommand _getImportDataCommand;
        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand GetImportDataCommand => _getImportDataCommand ?? (_getImportDataCommand = new RelayCommand(GetImportData, CanGetImportData));

        private ICommand _exportCommand;
        public ICommand ExportCommand => _exportCommand ?? (_exportCommand = new RelayCommand(Export, CanExport));

        private ICommand _importCommand;
        public ICommand ImportCommand => _importCommand ?? (_importCommand = new RelayCommand(Import, CanImport));

        private ICommand _getExportDataCommand;
        public ICommand GetExportDataCommand => _getExportDataCommand ?? (_getExportDataCommand = new RelayCommand(GetExportData, CanGetExportData));

        private ICommand _closeCommand;
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(Close, CanClose));

        private readonly string NodePath;
        private readonly string NodeWorkingDir;
        private readonly string CommandScriptPath;

        public ImportExportVM()
        {
            NodePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), Properties.Settings.Default.NodePath);
            NodeWorkingDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), Properties.Settings.Default.NodeWorkingDir);
            CommandScriptPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), Properties.Settings.Default.CommandScriptPath);
            // The call is not awaited, so the constructor returns before the size is known;
            // ExportDataSize shows "---" until the child process exits.
            GetExportDataSize();
        }

        private async void GetExportDataSize()
        {
            string arg = string.Format(Properties.Settings.Default.ExportSizeArgFormat, "dummy");
            int result = await ExecNodeProcess(arg);
            // A non-negative exit code is the size, formatted with group separators; for example,
            // 1234567 becomes "1,234,567" in an English culture. The -99999 launch-failure code,
            // or any other negative value, shows "---".
            ExportDataSize = 0 <= result ? result.ToString("N0") : "---";
        }

        private bool CanGetImportData(object parameter)
        {
            return GetImportDataPath != null;
        }
        private void GetImportData(object parameter)
        {
            try
            {
                var extractor = GetImportDataPath;
                if (extractor != null)
                {
                    var path = extractor.Invoke();
                    if (!string.IsNullOrEmpty(path))
                    {
                        // A folder on a mapped drive is stored in its network form (Z:\data
                        // becomes \\srv\share\data when Z: maps there); other paths are kept
                        // unchanged, and any exception clears the field.
                        ImportData = Win32API.WNetGetConnection(path);
                    }
                }
            }
            catch
            {
                ImportData = string.Empty;
            }
        }
        private bool CanImport(object parameter)
        {
            // Import is enabled only when the path names an existing file or folder and at least
            // one of config or media is selected; with both unticked it stays disabled.
            return (File.Exists(ImportData) || Directory.Exists(ImportData)) && (IsImportConfig || IsImportMedia);
        }
        private async void Import(object parameter)
        {
            var pre = PreImport;
            if (pre != null && !pre.Invoke())
            {
                return;
            }

            // Backslashes become forward slashes before formatting, so C:\backup\data becomes
            // C:/backup/data. The two options are passed as lowercase true or false.
            var arg = string.Format(Properties.Settings.Default.ImportArgFormat, ImportData.Replace(Path.DirectorySeparatorChar, '/'), IsImportConfig ? "true" : "false", IsImportMedia ? "true" : "false");
            // IsProcessing stays true across the await. This disables the UI through IsEnabled and
            // makes the window refuse to close.
            IsProcessing = true;
            var result = (ImportExportError)await ExecNodeProcess(arg, true);
            IsProcessing = false;

            var post = PostImport;
            if (post != null)
            {
                post.Invoke(result);
            }
        }

        private bool CanGetExportData(object parameter)
        {
            return GetExportDataPath != null;
        }
        private void GetExportData(object parameter)
        {
            try
            {
                var extractor = GetExportDataPath;
                if (extractor != null)
                {
                    var path = extractor.Invoke();
                    if (!string.IsNullOrEmpty(path))
                    {
                        ExportData = Win32API.WNetGetConnection(path);
                    }
                }
            }
            catch
            {
                ExportData = string.Empty;
            }
        }
        private bool CanExport(object parameter)
        {
            return !string.IsNullOrEmpty(ExportData);
        }
        private async void Export(object parameter)
        {
            var pre = PreExport;
            if (pre != null && !pre.Invoke())
            {
                return;
            }

            // The export path gets the same backslash-to-slash conversion as the import path.
            var arg = string.Format(Properties.Settings.Default.ExportArgFormat, ExportData.Replace(Path.DirectorySeparatorChar, '/'));
            IsProcessing = true;
            var result = (ImportExportError)await ExecNodeProcess(arg, true);
            IsProcessing = false;

            var post = PostExport;
            if (post != null)
            {
                post.Invoke(result);
            }
        }

        private bool CanClose(object parameter)
        {
            return Exit != null;
        }
        private void Close(object parameter)
        {
            Exit.Invoke();
        }

        private async Task<int> ExecNodeProcess(string commandArgs, bool runAs = false)
        {
            int exitCode = 0;
            using (Process p = new Process())
            {
                p.StartInfo.FileName = NodePath;
                // The script path and the whole argument string are each wrapped in quotes, with
                // inner quotes doubled; for example, {"p":"C:/d"} is passed as "{""p"":""C:/d""}".
                p.StartInfo.Arguments = $"\"{CommandScriptPath}\" \"{commandArgs.Replace("\"", "\"\"")}\"";
                p.StartInfo.WorkingDirectory = NodeWorkingDir;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (runAs)
                {
                    p.StartInfo.Verb = "RunAs";
                }

                // Start and WaitForExit run on a pool thread so the UI thread stays responsive.
                // The await resumes on the caller's context, which is where IsProcessing is then
                // cleared.
                await Task.Run(() =>
                {
                    try
                    {
                        p.Start();
                        p.WaitForExit();
                        exitCode = p.ExitCode;
                    }
                    catch (System.ComponentModel.Win32Exception e)
                    {
                        // Native error 1223 is mapped to UserCancel, which the window reports
                        // silently. Every other launch failure becomes -99999.
                        if (e.NativeErrorCode == 1223)
                        {
                            exitCode = (int)ImportExportError.UserCancel;
                        }
                        else
                        {
                            exitCode = -99999;
                        }
                        Log.Error($"{e.Message} [{e.NativeErrorCode}] FileName:{p.StartInfo.FileName}, Arguments:{p.StartInfo.Arguments}, WorkingDirectory:{p.StartInfo.WorkingDirectory}");
                    }
                    catch (Exception e)
                    {
                        exitCode = -99999;
                        Log.Error($"{e.Message} FileName:{p.StartInfo.FileName}, Arguments:{p.StartInfo.Arguments}, WorkingDirectory:{p.StartInfo.WorkingDirectory}");
                    }
                });
            }
            return exitCode;
        }
    }
}
