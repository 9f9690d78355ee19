// Stand-in for the Java.IO and Java.Net bindings of Mono.Android (Xamarin.Android platform is not available on Linux).
using System.IO;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }

        public File(Java.Net.URI uri) : this(uri.Path) { }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }

        public string Path { get; }

        /// <summary>
        /// GetFullPath also collapses . and .. segments, which Java's getAbsolutePath() leaves in
        /// place.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        /// <summary>
        /// Only files count here, so a directory gives false, unlike Java's File.exists(), which is
        /// true for directories too.
        /// </summary>
        public bool Exists() => System.IO.File.Exists(Path);

        public bool Mkdirs() => !Directory.Exists(Path) && Directory.CreateDirectory(Path).Exists;

        public override string ToString() => Path;
    }

    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) { FilePath = path; }

        internal string FilePath { get; }
    }

    /// <summary>A character reader over a .NET text reader.</summary>
    public abstract class Reader : Java.Lang.Object
    {
        internal TextReader Text;

        public virtual void Close() => Text.Dispose();
    }

    public class InputStreamReader : Reader
    {
        public InputStreamReader(Stream stream) { Text = new StreamReader(stream); }
    }

    public class FileReader : InputStreamReader
    {
        public FileReader(FileDescriptor fd) : base(System.IO.File.OpenRead(fd.FilePath)) { }

        public FileReader(string fileName) : base(System.IO.File.OpenRead(fileName)) { }
    }

    public class BufferedReader : Reader
    {
        public BufferedReader(Reader reader) { Text = reader.Text; }

        public string ReadLine() => Text.ReadLine();
    }
}

namespace Java.Net
{
    public sealed class URI : Java.Lang.Object
    {
        URI(string text) { Text = text; }

        internal string Text { get; }

        public string Path => System.Uri.TryCreate(Text, System.UriKind.Absolute, out var u) ? u.AbsolutePath : Text;

        public static URI Create(string str) => new URI(str);
    }
}
