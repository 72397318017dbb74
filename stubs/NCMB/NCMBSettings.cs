// Stand-in for NCMB.NCMBSettings (NIFCLOUD mobile backend SDK): the component that holds the app's
// keys; InitFunc opens the stand-in backend folder (the keys are kept but not checked).
using System.IO;
using UnityEngine;

namespace NCMB
{
    public class NCMBSettings : MonoBehaviour
    {
        public string applicationKey;
        public string clientKey;

        public void InitFunc()
        {
            Directory.CreateDirectory(NCMBBackend.Folder);
            Debug.Log("NCMB stand-in: backend " + NCMBBackend.Folder + " (application key " + applicationKey + ")");
        }
    }
}
