/*
 * Serializable holder of the VolumeInfo list that VolumesAnalyzer searches; its getter replaces a
 * null list with a new empty one, so readers never receive null.
 */
using System;
using System.Collections.Generic;

namespace FSCRLib.VolumeManagement
{
    [Serializable]
    public class VolumesMap
    {
        #region Fields
        private List<VolumeInfo> volumesList = new List<VolumeInfo>();
        #endregion

        #region Properties
        public List<VolumeInfo> VolumesList
        {
            get
            {
                if (volumesList == null)
                {
                    volumesList = new List<VolumeInfo>();
                }
                return volumesList;
            }
            set { volumesList = value; }
        }
        #endregion
    }
}
