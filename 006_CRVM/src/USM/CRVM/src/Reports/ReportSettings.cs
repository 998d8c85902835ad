/*
 * Stores the last report time as XML: Load copies the saved time into this instance, Save stamps
 * the current local time and writes it, and both only log failures.
 */
using System;
using System.IO;
using System.Diagnostics;
using EllaVanLib;

namespace CRVM
{
  public class ReportSettings
  {
    public DateTime LastReportDateTime;

    public void Load(string path)
    {
      try
      {
        // A missing file leaves LastReportDateTime unchanged.
        if (File.Exists(path))
        {
          string xml = File.ReadAllText(path);
          ReportSettings XmlObj = XmlUtility.XmlStr2Obj<CRVM.ReportSettings>(xml);
          this.LastReportDateTime = XmlObj.LastReportDateTime;
        }
      }
      catch
      {
        Trace.TraceWarning("Cannot load settings from {0}", path);
      }
    }

    public void Save(string path)
    {
      try
      {
        // Set before serializing so the file holds this save time.
        this.LastReportDateTime = DateTime.Now;
        string xml = XmlUtility.Obj2XmlStr<ReportSettings>(this);
        XmlUtility.WriteToFile(xml, path);
      }
      catch
      {
        Trace.TraceWarning("Cannot write settings to {0}", path);
      }
    }
  }
}
