// Stand-in for Stan's Assets gallery (SA.CrossPlatform.App): SaveImage writes the texture as PNG
// into <persistentDataPath>/Gallery/ and reports the result on the next frame.
using System;
using System.IO;
using SA.Foundation.Templates;
using UnityEngine;
using UnityEngine.StandIn;

namespace SA.CrossPlatform.App
{
    public static class UM_Application
    {
        static readonly UM_GalleryService s_gallery = new UM_GalleryService();

        public static UM_GalleryService GalleryService { get { return s_gallery; } }
    }

    public class UM_GalleryService
    {
        /// <summary>Saves image as Gallery/&lt;fileName&gt;.png; a name already taken gets " (2)", " (3)"...</summary>
        public void SaveImage(Texture2D image, string fileName, Action<SA_Result> callback)
        {
            SA_Result result;
            try
            {
                string dir = Path.Combine(Application.persistentDataPath, "Gallery");
                Directory.CreateDirectory(dir);
                string path = Path.Combine(dir, fileName + ".png");
                for (int n = 2; File.Exists(path); n++)
                {
                    path = Path.Combine(dir, fileName + " (" + n + ").png");
                }
                File.WriteAllBytes(path, image.EncodeToPNG());
                result = new SA_Result();
            }
            catch (Exception e)
            {
                result = new SA_Result(new SA_Error(1, e.Message));
            }
            MainThread.Post(() =>
            {
                if (callback != null)
                {
                    callback(result);
                }
            });
        }
    }
}
