using System.IO;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Builds asset paths that work both in the editor and at runtime.
    /// </summary>
    public static class PathHelper
    {
        private static string _mAssetsFolderName = "Assets";

        /// <summary>
        /// Pasta onde os assets em formato de arquivo estão localizados. ("Assets").
        /// </summary>
        public static string AssetsFolderName
        {
            get { return _mAssetsFolderName; }
            set { _mAssetsFolderName = value; }
        }

        /// <summary>
        /// Gera um caminho personalizado para materiais e outros recursos envolvendo o editor e os arquivos estáticos.
        /// </summary>
        /// <param name="path">Caminho.</param>
        /// <param name="extension">Extensão, pode ser adcionada ou em "path" como "path.ext" ou aqui, com, por exemplo "ext".</param>
        /// <param name="addition">Uma adição ao caminho, usualmente usada para indicar um diretório, por ex: o caminho
        /// "path/subpath" resultará em "path/subpath/target" onde "target".</param>
        /// <returns></returns>
        public static string CompletePathToAsset(string path, string extension = "", string addition = "")
        {
            string completePath = path;

            if (extension != string.Empty)
            {
                completePath = completePath.WithExtension(extension);
            }

            if (addition != string.Empty)
            {
                completePath = Path.Combine(addition, completePath);
            }

            // Já que o editor é procurado
            if (!Application.isPlaying)
                return Path.Combine(PathHelper.AssetsFolderName, completePath);

            return completePath;
        }

        /// <summary>
        /// Joins the additions in order into one directory. For example, "x" and "y" give "x/y"
        /// before the path is appended.
        /// </summary>
        public static string CompletePathToAsset(string path, string extension = "", params string[] additions)
        {
            string additionsString = string.Empty;
            additions.ForEach(addition =>
            {
                additionsString = Path.Combine(additionsString, addition);
            });

            return PathHelper.CompletePathToAsset(path, extension, additionsString);
        }
    }
}
