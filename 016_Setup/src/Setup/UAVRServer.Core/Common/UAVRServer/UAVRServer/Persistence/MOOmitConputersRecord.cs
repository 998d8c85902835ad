/*
 * Serializable record listing computer host names for a named MO, with each name written as a
 * HostName element in XML.
 */
namespace UAVRServer.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
	public class MOOmitComputersRecord
	{
		#region Public Fields

		public string MOName;

		[XmlArrayItem("HostName")]
		public List<string> Computers;

		#endregion
	}
}
