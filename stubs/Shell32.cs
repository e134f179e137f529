// Stand-in for the Windows shell's Shell32 automation objects (COM, not on this machine):
// answers from this machine's file system; media details are read with TagLibSharp.
using System.IO;

namespace Shell32
{
    public interface Shell
    {
        Folder NameSpace(string dir);
    }

    public class ShellClass : Shell
    {
        public Folder NameSpace(string dir)
        {
            return Directory.Exists(dir) ? new Folder(dir) : null;
        }
    }

    public class Folder
    {
        private readonly string _dir;

        internal Folder(string dir)
        {
            _dir = dir;
        }

        public FolderItem ParseName(string name)
        {
            FileInfo info = new FileInfo(Path.Combine(_dir, name));
            return info.Exists || Directory.Exists(info.FullName) ? new FolderItem(info) : null;
        }

        public string GetDetailsOf(FolderItem item, int column)
        {
            try
            {
                using (TagLib.File media = TagLib.File.Create(item.Info.FullName))
                {
                    // Only these three columns give a value in this stub, and every other column
                    // gives an empty string; the Windows shell fills many more columns.
                    switch (column)
                    {
                        case 27: return media.Properties.Duration.ToString(@"hh\:mm\:ss");
                        case 283: return media.Properties.VideoHeight.ToString();
                        case 285: return media.Properties.VideoWidth.ToString();
                    }
                }
            }
            catch (TagLib.UnsupportedFormatException)
            {
            }
            catch (TagLib.CorruptFileException)
            {
            }

            return string.Empty;
        }
    }

    public class FolderItem
    {
        internal FolderItem(FileInfo info)
        {
            Info = info;
        }

        internal FileInfo Info { get; }

        public bool IsLink => Info.LinkTarget != null;
    }
}
