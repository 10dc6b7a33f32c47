// Stands in for Java.IO.File: a path on the file system.
namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }

        public string Path { get; }

        /// <summary>The folder holding this file; null for a path without one.</summary>
        public File ParentFile => System.IO.Path.GetDirectoryName(Path) is string parent && parent != "" ? new File(parent) : null;

        /// <summary>The file's size in bytes, 0 when there is no such file.</summary>
        public long Length()
        {
            System.IO.FileInfo info = new System.IO.FileInfo(Path);
            return info.Exists ? info.Length : 0;
        }

        public override string ToString() => Path;
    }
}
