/*
 * Saves byte content from memory streams or base64 image payloads into folders under an app
 * storage root, and can then ask Android to open the saved file. RetornaPastaArmazenamentoArquivos
 * picks that root, and each save method builds a folder under it, creates it, replaces any file of
 * the same name, writes the bytes and returns the full path. Every method catches exceptions,
 * reports them through AdicionaErro with its own name as the id, and returns null, so callers must
 * treat null as failure.
 */
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DalriFen.Servicos.@base;
using static System.Environment;

namespace DalriFen.Servicos.Arquivos
{

    public class ArquivoServico : ServicoBase
    {

        /// <summary>
        /// Folder placed between the storage root and the caller's subDir by SalvarEVisualizarAsync
        /// and SalvarAsync; the image methods write to "Produtos" instead.
        /// </summary>
        public readonly string SubDiretorioArquivos = "Arquivos"; 

        public string RetornaPastaArmazenamentoArquivos()
        {
            string IDERRO = "RetornaPastaArmazenamentoArquivos"; 
            try
            {

                // This first value is overwritten in both branches below.
                string caminhoArmazenamentoPublico = System.Environment.GetFolderPath(SpecialFolder.MyPictures);

                if (Android.OS.Environment.IsExternalStorageEmulated)
                {
                    // With emulated storage the app's own external Downloads folder is used; if
                    // GetExternalFilesDir yields null, reading AbsolutePath throws and the method
                    // returns null through the catch.
                    caminhoArmazenamentoPublico = Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
                }
                else
                {
                    caminhoArmazenamentoPublico = System.Environment.GetFolderPath(SpecialFolder.MyPictures);
                }

                return caminhoArmazenamentoPublico;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, IDERRO);
                return null; 
            }

        }

        public async Task<string> SalvarEVisualizarAsync(string filename, string subDir, string contentType, MemoryStream stream)
        {
            string IDERRO = "SalvarEVisualizarAsync";
            try
            {
                // Path is root/Arquivos/subDir; Mkdirs creates any missing parents and does
                // nothing when they already exist.
                Java.IO.File? root = new Java.IO.File($"{RetornaPastaArmazenamentoArquivos()}/{SubDiretorioArquivos}/{subDir}");
                root.Mkdirs();
                Java.IO.File? file = new Java.IO.File(root, filename);
                // Deleting first makes the write fully replace an older file.
                if (file.Exists())
                {
                    file.Delete();
                }
                using Java.IO.FileOutputStream fileOutputStream = new Java.IO.FileOutputStream(file);
                // ToArray copies the whole stream whatever its current Position is.
                fileOutputStream.Write(stream.ToArray());
                fileOutputStream.Flush();
                // Closing here ensures the file is complete on disk before a viewer is started
                // below.
                fileOutputStream.Close();

                if (file.Exists())
                {
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
                    {
                        var arquivoURI = FileProvider.GetUriForFile(
                            Android.App.Application.Context,
                            Android.App.Application.Context.PackageName
                            + ".provider", file);

                        // Only the URI is set in this branch; contentType is applied just in the
                        // older branch.
                        Intent intent = new Intent(Intent.ActionView);
                        intent.SetData(arquivoURI);
                        // NewTask is needed because the activity is started from the application
                        // context rather than from an activity.
                        intent.AddFlags(ActivityFlags.NewTask);
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                        // The grant-read flag lets the chosen viewer read the content URI.
                        Android.App.Application.Context.StartActivity(intent);
                    }
                    else
                    {
                        Android.Net.Uri path = Android.Net.Uri.Parse("file://" + file.AbsolutePath);
                        Intent intent = new Intent(Intent.ActionView);
                        intent.SetDataAndType(path, contentType);
                        // The chooser wraps the view intent, so the flag below is set on the
                        // chooser itself.
                        intent = Intent.CreateChooser(intent, "Abrir arquivo");
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                }

                return await Task.Run(() => file?.AbsolutePath ?? "");

            }
            catch (Exception ex)
            {
                AdicionaErro(ex, IDERRO);
                return null; 
            }
        }

        public async Task<string> SalvarAsync(string filename, string subDir, string contentType, MemoryStream stream)
        {

            string IDERRO = "SalvarAsync"; 

            try
            {
                Java.IO.File? root = new Java.IO.File($"{RetornaPastaArmazenamentoArquivos()}/{SubDiretorioArquivos}/{subDir}");
                root.Mkdirs();
                Java.IO.File? file = new Java.IO.File(root, filename);
                if (file.Exists())
                {
                    file.Delete();
                }
                using Java.IO.FileOutputStream fileOutputStream = new Java.IO.FileOutputStream(file);
                fileOutputStream.Write(stream.ToArray());
                fileOutputStream.Flush();
                fileOutputStream.Close();

                return await Task.Run(() => file?.AbsolutePath ?? "");
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, IDERRO);
                return null;
            }
        }

        public async Task<string> SalvarImagemAsync(string filename, MemoryStream stream)
        {
            string IDERRO = "SalvarImagemAsync"; 
            try
            {
                // Both image overloads write directly to root/Produtos.
                string caminhoArmazenamentoPublico = RetornaPastaArmazenamentoArquivos() + "/Produtos";

                new Java.IO.File(caminhoArmazenamentoPublico).Mkdirs();

                byte[] bytes = stream.ToArray();
                string caminhoCompletoArquivo = Path.Combine(caminhoArmazenamentoPublico, filename);

                // WriteAllBytesAsync creates the file or overwrites it if it exists.
                await File.WriteAllBytesAsync(caminhoCompletoArquivo, bytes);

                return caminhoCompletoArquivo;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, IDERRO);
                return null; 
            }

        }

        public async Task<string> SalvarImagemAsync(Modelos.ImagemAPI imagem)
        {
            string IDERRO = "SalvarImagemAsync";
            try
            {
                string caminhoArmazenamentoPublico = RetornaPastaArmazenamentoArquivos() + "/Produtos";

                new Java.IO.File(caminhoArmazenamentoPublico).Mkdirs();

                // ".jpg" is appended only when Nome is empty, null or blank, or contains none of
                // the accepted extensions; Contains matches anywhere in the name. For example,
                // Nome "foto" with no accepted extension in it becomes a name ending in ".jpg".
                string extensao = global::Utilitarios.Util.StringVaziaNulaEmBranco(imagem.Nome) == false && global::Utilitarios.Util.ListaExtensoesImagensAceitas().Any(x => imagem.Nome.Contains(x)) ? "" : ".jpg";

                // File name is the slug of CodigoProduto and the slug of Nome, both passed 45,
                // joined by a hyphen.
                string nomeArquivo = global::Utilitarios.Util.GeraSlug(imagem.CodigoProduto, 45) + "-" + global::Utilitarios.Util.GeraSlug(imagem.Nome, 45) + extensao;

                string caminhoCompletoArquivo = Path.Combine(caminhoArmazenamentoPublico, nomeArquivo);

                Java.IO.File fileParaExcluir = new Java.IO.File(caminhoArmazenamentoPublico, nomeArquivo);

                if (fileParaExcluir.Exists())
                    fileParaExcluir.Delete();

                // Invalid base64 throws here, after any older file was already deleted, and the
                // method then returns null.
                var bytes = System.Convert.FromBase64String(imagem.ConteudoBase64);
                await File.WriteAllBytesAsync(caminhoCompletoArquivo, bytes);

                return caminhoCompletoArquivo;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, IDERRO);
                return null;
            }

        }

    }
}
