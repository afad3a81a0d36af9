using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace WiDiApp
{
    /// <summary>
    /// Logging, the catch-all error report and image saving.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The log is a plain text file in the temp folder.
        /// </summary>
        private static readonly string s_strLogFile = Path.Combine(Path.GetTempPath(), "WiDiApp.log");

        public static void logMsg(string msg)
        {
            File.AppendAllText(s_strLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + msg + Environment.NewLine);
        }

        public static void HandleException(Exception e)
        {
            logMsg(e.ToString());
            CatchAllErrorMessage msg = new CatchAllErrorMessage();
            msg.ShowDialog();
        }

        /// <summary>
        /// Saves bmp as file; quality (0..100) is used only for JPEG.
        /// </summary>
        public static void Save(Bitmap bmp, string file, ImageFormat fmt, int quality)
        {
            if (fmt.Equals(ImageFormat.Jpeg))
            {
                ImageCodecInfo codec = null;
                foreach (ImageCodecInfo c in ImageCodecInfo.GetImageEncoders())
                {
                    if (c.FormatID == ImageFormat.Jpeg.Guid)
                    {
                        codec = c;
                        break;
                    }
                }
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                bmp.Save(file, codec, parameters);
            }
            else
            {
                bmp.Save(file, fmt);
            }
        }
    }
}
