// Stand-in das APIs Android/AndroidX/Java que o ArquivoServico chama. O armazenamento externo é uma pasta
// desta máquina (ANDROID_ARMAZENAMENTO; padrão LocalApplicationData/android); abrir um arquivo mostra
// "abrir: <arquivo>" na tela de texto.
using TelaTexto;

namespace Android.OS
{
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        /// <summary>
        /// Fixed true here; Android reads it from the device.
        /// </summary>
        public static bool IsExternalStorageEmulated => true;

        internal static string Armazenamento =>
            System.Environment.GetEnvironmentVariable("ANDROID_ARMAZENAMENTO") is { Length: > 0 } pasta
                ? pasta
                : Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "android");
    }

    public enum BuildVersionCodes
    {
        UpsideDownCake = 34
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at 34; Android reports the device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private Uri(string texto)
        {
            Texto = texto;
        }

        internal string Texto { get; }

        public static Uri Parse(string uriString) => new(uriString);
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        NewTask = 268435456
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
        }

        internal Net.Uri Data { get; private set; }

        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type) => SetData(data);

        public Intent AddFlags(ActivityFlags flags) => this;

        /// <summary>
        /// Returns the target intent itself; Android builds a new chooser intent.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;
    }

    public class Context
    {
        public string PackageName => "br.com.dalrifen";

        /// <summary>Pasta do app no armazenamento externo: {ANDROID_ARMAZENAMENTO}/{pacote}/files/{tipo}.</summary>
        public Java.IO.File GetExternalFilesDir(string type) =>
            new(Path.Combine(OS.Environment.Armazenamento, PackageName, "files", type ?? ""));

        /// <summary>
        /// Only prints the data URI; no activity is launched.
        /// </summary>
        public void StartActivity(Intent intent) => Tela.Escreve($"abrir: {intent.Data?.Texto}");
    }
}

namespace Android.App
{
    public static class Application
    {
        public static Content.Context Context { get; } = new();
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>
        /// Ignores the authority and returns the plain path, where AndroidX gives a content URI.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse(file.AbsolutePath);
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string pathname)
        {
            AbsolutePath = System.IO.Path.GetFullPath(pathname);
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.AbsolutePath, child))
        {
        }

        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child))
        {
        }

        public string AbsolutePath { get; }

        public bool Mkdirs()
        {
            if (Directory.Exists(AbsolutePath))
                return false;
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);

        /// <summary>
        /// Deletes files only; Java's File.delete also removes empty directories.
        /// </summary>
        public bool Delete()
        {
            if (!System.IO.File.Exists(AbsolutePath))
                return false;
            System.IO.File.Delete(AbsolutePath);
            return true;
        }
    }

    public class FileOutputStream : IDisposable
    {
        private readonly FileStream stream;

        public FileOutputStream(File file)
        {
            stream = new FileStream(file.AbsolutePath, FileMode.Create, FileAccess.Write);
        }

        public void Write(byte[] buffer) => stream.Write(buffer);

        public void Flush() => stream.Flush();

        public void Close() => stream.Dispose();

        public void Dispose() => stream.Dispose();
    }
}
