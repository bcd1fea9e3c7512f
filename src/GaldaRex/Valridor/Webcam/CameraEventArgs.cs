/*
 * Event data carrying one Bitmap; the getter returns the reference given to the constructor, and
 * nothing here disposes it.
 */
using System;
using System.Drawing;

namespace GaldaRex.Valridor.Webcam
{
    public class CameraEventArgs : EventArgs
    {
        private Bitmap bmp;

        public CameraEventArgs(Bitmap bmp)
        {
            this.bmp = bmp;
        }

        public Bitmap Bitmap
        {
            get { return this.bmp; }
        }
    }
}
