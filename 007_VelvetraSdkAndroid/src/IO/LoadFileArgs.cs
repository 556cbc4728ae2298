/*
 * Event argument types for file operations: loaded bytes with a file name, an existence flag, a
 * decompression success flag and a saved file name.
 */
using System;
using System.Collections.Generic;

namespace Velvetra.Device.Engine.IO
{
    public class LoadFileArgs : EventArgs
    {
        /// <summary>
        /// Holds the whole file content as a byte array, not a stream object.
        /// </summary>
        public byte[] FileStream { get; set; }
        public string FileName { get; set; }
         
        private void ShittyAOT()
        {
            var l = new List<LoadFileArgs>();
        }
    }

    public class FileExistsArgs : EventArgs
    {
        public bool Exists { get; set; }
    }

    public class DecompressFileArgs : EventArgs
    {
        public bool DecompressionOK { get; set; }
    }

    public class SaveFileArgs : EventArgs
    {
        public string FileName { get; set; }
    }
}
