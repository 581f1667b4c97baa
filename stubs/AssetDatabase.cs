// Stand-in for the Unity editor's asset database (not Unity itself): CreateAsset writes a Material
// in this stand-in's .mat form, which Resources.Load reads back.
using System.IO;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        /// <summary>
        /// The path is taken from the working directory, as Unity takes it from the project folder;
        /// its folder is created when missing.
        /// </summary>
        public static void CreateAsset(Object asset, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, ((Material)asset).ToText());
        }
    }
}
