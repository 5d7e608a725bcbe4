// Stand-in for the product's command script, which TaskTrayApp runs with node to back up and
// restore the server's data: the folders config and media in its working directory. Its one
// argument is "size|dummy", "export|FOLDER" or "import|FOLDER|CONFIG|MEDIA" (CONFIG and MEDIA
// are true or false), and it exits with TaskTrayApp's ImportExportError codes; size exits with
// the data's size in bytes.
const fs = require('fs');
const path = require('path');

const Codes = {
    InvalidArgs: 1,
    ExportOutputError: 11,
    ExportCopyError: 12,
    ImportConfigError: 21,
    ImportConfigDbNotFound: 22,
    ImportMediaCopyError: 25,
    ImportMediaDataNotFound: 27,
};
const parts = (process.argv[2] || '').split('|');

function size(item) {
    if (!fs.existsSync(item)) return 0;
    const stat = fs.statSync(item);
    if (!stat.isDirectory()) return stat.size;
    return fs.readdirSync(item).reduce((sum, name) => sum + size(path.join(item, name)), 0);
}

function copy(from, to, error) {
    try {
        fs.rmSync(to, { recursive: true, force: true });
        if (fs.existsSync(from)) fs.cpSync(from, to, { recursive: true });
    } catch (e) {
        console.error(e.message);
        process.exit(error);
    }
}

function main() {
    if (parts[0] === 'size' && parts.length === 2) {
        return size('config') + size('media');
    }
    if (parts[0] === 'export' && parts.length >= 2) {
        const folder = parts.slice(1).join('|');
        if (!fs.existsSync(folder) || !fs.statSync(folder).isDirectory()) return Codes.ExportOutputError;
        copy('config', path.join(folder, 'config'), Codes.ExportCopyError);
        copy('media', path.join(folder, 'media'), Codes.ExportCopyError);
        return 0;
    }
    const [config, media] = parts.slice(-2);
    if (parts[0] === 'import' && parts.length >= 4 && /^(true|false)$/.test(config) && /^(true|false)$/.test(media)) {
        const folder = parts.slice(1, -2).join('|');
        if (config === 'true' && !fs.existsSync(path.join(folder, 'config'))) return Codes.ImportConfigDbNotFound;
        if (media === 'true' && !fs.existsSync(path.join(folder, 'media'))) return Codes.ImportMediaDataNotFound;
        if (config === 'true') copy(path.join(folder, 'config'), 'config', Codes.ImportConfigError);
        if (media === 'true') copy(path.join(folder, 'media'), 'media', Codes.ImportMediaCopyError);
        return 0;
    }
    return Codes.InvalidArgs;
}

process.exit(main());
