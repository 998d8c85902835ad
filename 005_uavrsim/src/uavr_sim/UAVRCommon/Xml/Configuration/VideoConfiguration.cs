/*
 * Holds video capture and encoding settings with their defaults, and formats them as labelled
 * lines for display.
 */
namespace Configuration
{
    using System;
    using System.Text; 

    [Serializable]
	public class VideoConfiguration
	{
        public double fps;                  // frame per second
        public int idlePeriod;	            // idle time
        public int bitLoss;                 // bit loss mask
        public int keyframes;               // keyframe period
        public bool grayscale;              // grayscale video

        public VideoConfiguration()
        {
            // Defaults: one frame per second, idlePeriod 5000, bitLoss 2, a key frame every 500
            // frames, and grayscale on.
            fps = 1.0;
            idlePeriod = 5 * 1000;
            bitLoss = 2;
            keyframes = 500;
            grayscale = true;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendLine(string.Format("Video frame rate: {0}",fps));
            // These labels are display text only; XmlSerializer names its elements after the
            // fields, so renaming a label leaves the XML unchanged.
            builder.AppendLine(string.Format("Idle period (us): {0}",idlePeriod));
            builder.AppendLine(string.Format("Video lossiness (shifting ticked with empty bits): {0}",bitLoss));
            builder.AppendLine(string.Format("Key frames period (frames): {0}", keyframes));
            builder.AppendLine(string.Format("Grayscale video: {0}", grayscale));

            return builder.ToString();
        }
	}
}
