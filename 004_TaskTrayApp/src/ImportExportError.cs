namespace TaskTrayApp
{
    /// <summary>
    /// The command script's exit codes, within 1 to 255 so that a script can return them on any
    /// system, and the code for a declined elevation prompt.
    /// </summary>
    public enum ImportExportError
    {
        NoError = 0,
        InvalidArgs = 1,
        ImportExportInvalidConfig = 2,
        ServiceStopFailure = 3,
        ServiceStartFailure = 4,
        ServiceStartAndExecFailure = 5,
        ExportError = 10,
        ExportOutputError = 11,
        ExportCopyError = 12,
        ImportError = 20,
        ImportConfigError = 21,
        ImportConfigDbNotFound = 22,
        ImportMediaError = 23,
        ImportMediaBackupError = 24,
        ImportMediaCopyError = 25,
        ImportMediaRevertError = 26,
        ImportMediaDataNotFound = 27,
        ImportMediaDbNotFound = 28,
        ImportInvalidDbVersion = 29,
        ImportInvalidAppVersion = 30,
        ImportInvalidData = 31,
        Unknown = 255,
        UserCancel = -100000,
    }
}
