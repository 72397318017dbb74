// Stand-in for Stan's Assets sharing (SA.CrossPlatform.Social): there is no share sheet here, so a
// share prints one "[Share] ..." line and reports success on the next frame.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;
using UnityEngine;
using UnityEngine.StandIn;

namespace SA.CrossPlatform.Social
{
    public class UM_ShareDialogBuilder
    {
        readonly List<Texture2D> _images = new List<Texture2D>();
        string _text = "";

        public void SetText(string text)
        {
            _text = text;
        }

        public void AddImage(Texture2D image)
        {
            _images.Add(image);
        }

        internal List<Texture2D> Images { get { return _images; } }
        internal string Text { get { return _text; } }
    }

    public interface UM_iNativeSharingClient
    {
        void ShareToInstagram(UM_ShareDialogBuilder builder, Action<SA_Result> callback);
        void ShareToTwitter(UM_ShareDialogBuilder builder, Action<SA_Result> callback);
    }

    public static class UM_SocialService
    {
        static readonly UM_iNativeSharingClient s_client = new ConsoleSharingClient();

        public static UM_iNativeSharingClient SharingClient { get { return s_client; } }

        sealed class ConsoleSharingClient : UM_iNativeSharingClient
        {
            public void ShareToInstagram(UM_ShareDialogBuilder builder, Action<SA_Result> callback)
            {
                Share("Instagram", builder, callback);
            }

            public void ShareToTwitter(UM_ShareDialogBuilder builder, Action<SA_Result> callback)
            {
                Share("Twitter", builder, callback);
            }

            static void Share(string network, UM_ShareDialogBuilder builder, Action<SA_Result> callback)
            {
                List<string> sizes = new List<string>();
                foreach (Texture2D image in builder.Images)
                {
                    sizes.Add(image == null ? "none" : image.width + "x" + image.height);
                }
                string text = (builder.Text ?? "").Replace("\n", " ");
                Console.WriteLine("[Share] " + network + ": \"" + text + "\" " + builder.Images.Count + " image(s) " + string.Join(", ", sizes));
                MainThread.Post(() =>
                {
                    if (callback != null)
                    {
                        // Success is reported even when nothing was set to share, unlike a real
                        // share sheet, which the user can cancel and whose result can be a
                        // failure.
                        callback(new SA_Result());
                    }
                });
            }
        }
    }
}
