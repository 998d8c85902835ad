using System;

namespace UAVR.Common
{
    /// <summary>A file of a recorded session on the agent.</summary>
    [Serializable]
    public class SessionFileInfo
    {
        public string fileName;
        public long fileSize;
    }
}
