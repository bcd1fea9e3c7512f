/*
 * Signature for camera event callbacks, which receive the sender and CameraEventArgs.
 */
namespace GaldaRex.Valridor.Webcam
{
    public delegate void CameraEventHandler(object sender, CameraEventArgs e);
}
