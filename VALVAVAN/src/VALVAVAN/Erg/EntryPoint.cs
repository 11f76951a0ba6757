/*
 * Starts the program by passing the command-line arguments to a new SingleInstanceManager's Run
 * method.
 */
using System;
using System.Windows;

namespace VALVAVAN.Erg
{
    public class EntryPoint
    {
        /// <summary>
        /// WPF windows need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            SingleInstanceManager manager = new SingleInstanceManager();
            manager.Run(args);
        }
    }
}
