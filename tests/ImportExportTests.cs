using System;
using System.IO;
using System.Threading.Tasks;
using TaskTrayApp;
using Xunit;
using Settings = TaskTrayApp.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// Drives TaskTrayApp's ImportExportVM as its window does: the command script is the
    /// stand-in, run with node in a data folder of the test's own.
    /// </summary>
    public class ImportExportTests
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's folders apart.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "importexport-" + Guid.NewGuid().ToString("N"));
        readonly string data;
        readonly ImportExportVM vm;
        /// <summary>
        /// Completed by whichever post hook runs. A second SetResult would throw, so each test runs
        /// one command.
        /// </summary>
        readonly TaskCompletionSource<ImportExportError> result = new TaskCompletionSource<ImportExportError>();

        public ImportExportTests()
        {
            // The data folder starts as config/db = "config-data" and media/clip = "media-data".
            // The import tests check whether these survive or change.
            data = Folder("data", "config-data", "media-data");
            // Settings.Default is one static instance, so these writes replace the previous test's
            // values. They happen before the VM is built.
            Settings.Default["NodePath"] = "node";
            Settings.Default["NodeWorkingDir"] = data;
            // Four levels above the test output folder, to stubs/server/command.js.
            Settings.Default["CommandScriptPath"] = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/server/command.js"));
            vm = new ImportExportVM
            {
                PreExport = () => true,
                PostExport = code => result.SetResult(code),
                PreImport = () => true,
                PostImport = code => result.SetResult(code),
            };
        }

        /// <summary>A folder holding config/db and media/clip with the given texts, or neither.</summary>
        string Folder(string name, string config = null, string media = null)
        {
            string folder = Path.Combine(root, name);
            Directory.CreateDirectory(folder);
            if (config != null)
            {
                Directory.CreateDirectory(Path.Combine(folder, "config"));
                File.WriteAllText(Path.Combine(folder, "config", "db"), config);
            }
            if (media != null)
            {
                Directory.CreateDirectory(Path.Combine(folder, "media"));
                File.WriteAllText(Path.Combine(folder, "media", "clip"), media);
            }
            return folder;
        }

        ImportExportError Result()
        {
            // Waits up to ten seconds for a post hook. It then checks the VM has left its
            // processing state before the code is read.
            Assert.True(result.Task.Wait(10000), "the script gave no result");
            Assert.False(vm.IsProcessing);
            return result.Task.Result;
        }

        [Fact]
        public async Task ShowsTheExportDataSize()
        {
            // Polls up to 100 times at 100 ms, about ten seconds, while the size still shows the
            // placeholder "---". 21 matches the 11 bytes of "config-data" plus the 10 of
            // "media-data".
            for (int i = 0; i < 100 && vm.ExportDataSize == "---"; i++) await Task.Delay(100);
            Assert.Equal("21", vm.ExportDataSize);
        }

        [Fact]
        public void ExportWritesTheData()
        {
            // An empty target folder. After the export it must hold copies of both data files.
            vm.ExportData = Folder("backup");
            vm.ExportCommand.Execute(null);
            Assert.Equal(ImportExportError.NoError, Result());
            Assert.Equal("config-data", File.ReadAllText(Path.Combine(vm.ExportData, "config", "db")));
            Assert.Equal("media-data", File.ReadAllText(Path.Combine(vm.ExportData, "media", "clip")));
        }

        [Fact]
        public void ImportOfConfigAloneRestoresOnlyConfig()
        {
            vm.ImportData = Folder("backup", "old-config", "old-media");
            // IsImportConfig is not set, so the restored config relies on its default being on.
            vm.IsImportMedia = false;
            vm.ImportCommand.Execute(null);
            Assert.Equal(ImportExportError.NoError, Result());
            Assert.Equal("old-config", File.ReadAllText(Path.Combine(data, "config", "db")));
            Assert.Equal("media-data", File.ReadAllText(Path.Combine(data, "media", "clip")));
        }

        [Fact]
        public void ImportNeedsTheDataAndAtLeastOneKind()
        {
            // The folder holds neither config nor media. Once a kind is chosen, CanExecute is true
            // anyway, so the script itself answers ImportConfigDbNotFound and the data's config
            // stays as it was.
            vm.ImportData = Folder("empty");
            vm.IsImportConfig = false;
            vm.IsImportMedia = false;
            Assert.False(vm.ImportCommand.CanExecute(null));
            vm.IsImportConfig = true;
            Assert.True(vm.ImportCommand.CanExecute(null));
            vm.ImportCommand.Execute(null);
            Assert.Equal(ImportExportError.ImportConfigDbNotFound, Result());
            Assert.Equal("config-data", File.ReadAllText(Path.Combine(data, "config", "db")));
        }
    }
}
