using System;
using System.Collections.Generic;
using Android.Content.Res;

namespace BaseLib
{

    /// <summary>
    /// An asset utils class supporting of functions:
    /// FileExists: return true if a file with the given name exists
    /// List: list all the asset files with the given path
    /// </summary>
    public class AssetUtils
    {

        /// <summary>
        /// Return true if the given file exists in the assets files with the given path,
        /// otherwise return false
        /// </summary>
        /// <param name="fileName">the file name</param>
        /// <param name="path">the asset path</param>
        /// <param name="assetManager">Android asset manager</param>
        /// <returns>true if the file exists, otherwise return false</returns>
        public static bool exists(string fileName, string path, AssetManager assetManager)
        {
            // Matches by exact, case-sensitive name among direct entries of path only.
            string[] files = assetManager.List(path);
            foreach (string fi in files)
            {
                if (fi.Equals(fileName))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// List all the file names in the asset folder with the given path
        /// </summary>
        /// <param name="path">the given path</param>
        /// <param name="assetManager">Android asset manager</param>
        /// <returns>the array of file names found in the asset folder with given path</returns>
        public static string[] list(string path, AssetManager assetManager)
        {
            // Sorted in place with ordinal-aware default string comparison before returning.
            String[] files = assetManager.List(path);
            Array.Sort(files);
            return files;
        }

    }
}
