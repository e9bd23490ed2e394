// Stand-in for Unity's Application (the engine is not here): the save folder, which the host sets, and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath = Path.GetFullPath("save");

        // The folder exists whenever it is read, as on a device.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = Path.GetFullPath(value); }
        }

        public static void Quit()
        {
            Console.WriteLine("[app] quit");
        }
    }
}
